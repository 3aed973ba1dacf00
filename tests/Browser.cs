/*
 * Form holds the fields of the last loaded page and action holds its resolved form target, and
 * every Get or Post replaces both. Tests edit Form between calls to tick, untick or type values.
 * Form and action are null until a page has been loaded, so Post needs an earlier Get. Sql goes
 * straight to the database, with no HTTP, for setup and checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

// Drives the running page over HTTP as a browser does: keeps the session cookie,
// reads the form's fields from each response and posts them back.
public class Browser
{
    public const string Url = "http://127.0.0.1:8080/setNewProductGroupPrice.aspx";
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    Uri action;
    public Dictionary<string, string> Form;

    public string Get(string query = "")
    {
        return Load(http.GetAsync(Url + query).Result);
    }

    // eventTarget: the control whose __doPostBack fires; button: the submit button clicked.
    public string Post(string eventTarget = "", string button = null)
    {
        // __EVENTTARGET tells the server which control's change event to run. For a button click
        // it stays empty, and the button's own name and value pair marks the click.
        var fields = new Dictionary<string, string>(Form) { ["__EVENTTARGET"] = eventTarget, ["__EVENTARGUMENT"] = "" };
        if (button != null) fields[button] = "Save";
        return Load(http.PostAsync(action, new FormUrlEncodedContent(fields)).Result);
    }

    string Load(HttpResponseMessage response)
    {
        string html = response.Content.ReadAsStringAsync().Result;
        // The action attribute is HTML-encoded and may be relative, so it is decoded and resolved
        // against Url. With no form in the page the group is empty and action becomes Url itself.
        action = new Uri(new Uri(Url), WebUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value));
        Form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
        {
            var attributes = new Dictionary<string, string>();
            // Only one of groups 2 and 3 captures, depending on the quote style, so joining them
            // gives the value. TryAdd keeps the first of any repeated attribute.
            foreach (Match a in Regex.Matches(input.Value, "([\\w-]+)=(?:\"([^\"]*)\"|'([^']*)')"))
                attributes.TryAdd(a.Groups[1].Value, WebUtility.HtmlDecode(a.Groups[2].Value + a.Groups[3].Value));
            string type = attributes.GetValueOrDefault("type", "text");
            // Submit buttons are left out so that only the button named in Post counts as clicked.
            if (!attributes.ContainsKey("name") || type == "submit") continue;
            // Unchecked boxes and radios are not posted, so a test unticks one by removing its
            // key.
            if ((type == "checkbox" || type == "radio") && !attributes.ContainsKey("checked")) continue;
            Form[attributes["name"]] = attributes.GetValueOrDefault("value", "");
        }
        // Matches only a select whose first attribute is name. It posts the option marked
        // selected, or else the first option.
        foreach (Match select in Regex.Matches(html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(select.Value, "<option( selected=\"selected\")? value=\"([^\"]*)\"");
            var chosen = options.FirstOrDefault(o => o.Groups[1].Success) ?? options.FirstOrDefault();
            if (chosen != null) Form[select.Groups[1].Value] = chosen.Groups[2].Value;
        }
        return html;
    }

    // Runs SQL on the page's database with the mysql client and returns what it prints.
    public static string Sql(string sql)
    {
        // -N -B print bare tab-separated rows without headers from the pos database, the form the
        // tests compare against.
        var mysql = Process.Start(new ProcessStartInfo("mysql", "-N -B pos") { RedirectStandardInput = true, RedirectStandardOutput = true });
        mysql.StandardInput.Write(sql);
        mysql.StandardInput.Close();
        string output = mysql.StandardOutput.ReadToEnd();
        // Output is read to the end before waiting, so a full output pipe cannot stall the exit.
        mysql.WaitForExit();
        return output.Trim();
    }
}
