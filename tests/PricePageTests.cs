/*
 * Tests the price page end to end through Browser: the rendered lists, postback filtering, search
 * results and what Save writes to the tables. The constructor and Dispose both reload pos.sql.
 * xUnit builds a new instance for each test, so every test starts from the sample data and leaves
 * it behind. Labels reads a list's item texts through the label ids that ASP.NET generates, and
 * Products reads product names from the left-aligned table cells.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Needs the started program (start.sh); the database is set back to the sample data before and after each test.
public class PricePageTests : IDisposable
{
    readonly Browser browser = new Browser();

    public PricePageTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        Browser.Sql(File.ReadAllText("pos.sql"));
    }

    static List<string> Labels(string html, string list)
    {
        // ASP.NET renders each list item's label for the id list_N, so matches come back in item
        // order.
        return Regex.Matches(html, "<label for=\"" + list + "_\\d+\">([^<]*)</label>").Select(m => m.Groups[1].Value).ToList();
    }

    static List<string> Products(string html)
    {
        return Regex.Matches(html, "<td align='left'>([^<]*)</td>").Select(m => m.Groups[1].Value).ToList();
    }

    [Fact]
    public void PageOpensWithItsListsFromTheDatabase()
    {
        string html = browser.Get();
        Assert.Equal(new[] { "FD : Food", "BV : Beverage" }, Labels(html, "chkListProductGroup"));
        Assert.Equal(new[] { "FD01 : Rice", "FD02 : Noodle", "BV01 : Coffee" }, Labels(html, "chkListProductDept"));
        Assert.Equal(new[] { "Normal", "Member" }, Labels(html, "chkListPriceGroup"));
        Assert.Contains("<option value=\"1\">01/01/2026-30/06/2026</option>", html);
        Assert.Contains("<option value=\"2\">01/07/2026-31/12/2026</option>", html);
        Assert.Equal(new[] { "ProductCode", "ProductName", "ProductGroupCode", "ProductDeptCode" }, Labels(html, "radioOrderBy"));
        // Load reads the checked radio, so this shows ProductCode is preselected.
        Assert.Equal("ProductCode", browser.Form["radioOrderBy"]);
    }

    [Fact]
    public void ClosedFeatureShowsNoForm()
    {
        // Setting this property row to '0' closes the page. The restricted test sets '1' to limit
        // it to sale mode one.
        Browser.Sql("UPDATE ProgramPropertyValue SET PropertyValue = '0' WHERE ProgramTypeID = 2 AND PropertyID = 14 AND KeyID = 1");
        string html = browser.Get();
        Assert.Contains("This feature is not open.", html);
        Assert.DoesNotContain("chkListProductGroup", html);
    }

    [Fact]
    public void UntickingProductGroupsFiltersTheDepartments()
    {
        browser.Get();
        // Removing the key unticks Beverage, and posting with the box as event target runs the
        // list's change handler. Coffee then drops out of the departments.
        browser.Form.Remove("chkListProductGroup$1");
        string html = browser.Post("chkListProductGroup$1");
        Assert.Equal(new[] { "FD01 : Rice", "FD02 : Noodle" }, Labels(html, "chkListProductDept"));
        browser.Form.Remove("chkListProductGroup$0");
        html = browser.Post("chkListProductGroup$0");
        // With no group ticked, every department is listed again rather than none.
        Assert.Equal(3, Labels(html, "chkListProductDept").Count);
    }

    [Fact]
    public void SelectAllAndClearAllSetEveryProductGroup()
    {
        browser.Get();
        browser.Form.Remove("chkListProductGroup$1");
        browser.Post("chkListProductGroup$1");
        string html = browser.Post("linkSelectAll");
        // Select all re-ticks Beverage, so its checked box posts value "2" again.
        Assert.Equal("2", browser.Form["chkListProductGroup$1"]);
        Assert.Contains("BV01 : Coffee", Labels(html, "chkListProductDept"));
        html = browser.Post("linkClearAll");
        // Clear all leaves no group box checked, and as with manual unticking the department list
        // falls back to all three.
        Assert.DoesNotContain(browser.Form.Keys, key => key.StartsWith("chkListProductGroup$"));
        Assert.Equal(3, Labels(html, "chkListProductDept").Count);
    }

    [Fact]
    public void SearchListsMatchingProductsWithTheirPrices()
    {
        browser.Get();
        browser.Form.Remove("chkListProductDept$1");
        // The text filters product names, the unticked second department removes its products, and
        // ordering by ProductName gives alphabetical rows.
        browser.Form["txtProductData"] = "e";
        browser.Form["radioOrderBy"] = "ProductName";
        string html = browser.Post(button: "btnSearch");
        Assert.Equal(new[] { "Americano", "Fried Rice", "Latte" }, Products(html));
        Assert.Equal(2, Regex.Matches(html, ">Take Away</th>").Count);
        // Input names follow txt(New)PriceGroup{group}_Mode{mode}_{product}. Stored prices show
        // with thousands separators and two decimals. A txtNew field stays empty where no price
        // row exists yet.
        Assert.Equal("50.00", browser.Form["txtPriceGroup1_Mode1_1"]);
        Assert.Equal("1,250.50", browser.Form["txtPriceGroup1_Mode1_3"]);
        Assert.Equal("", browser.Form["txtNewPriceGroup1_Mode1_4"]);
        Assert.Equal("", browser.Form["txtNewPriceGroup2_Mode2_1"]);
        Assert.Contains("name=\"btnSave1\"", html);
        Assert.Contains("name=\"btnSave2\"", html);
    }

    [Fact]
    public void SearchWithoutMatchOrPriceGroupSaysSo()
    {
        browser.Get();
        browser.Form["txtProductData"] = "zzz";
        string html = browser.Post(button: "btnSearch");
        Assert.Contains("ไม่มีข้อมูล", html);
        // Save buttons are rendered only when there are rows to save.
        Assert.DoesNotContain("btnSave1", html);
        browser.Form.Remove("chkListPriceGroup$0");
        browser.Form.Remove("chkListPriceGroup$1");
        html = browser.Post(button: "btnSearch");
        // With no price group ticked, the server replies with an alert instead of a result.
        Assert.Contains("alert('Please select price group and price group date.');", html);
    }

    [Fact]
    public void PageOneReopensTheLastSearch()
    {
        // Before any search in this cookie session, page=1 shows the full, unfiltered department
        // list.
        Assert.Equal(3, Labels(browser.Get("?page=1"), "chkListProductDept").Count);
        browser.Get();
        browser.Form.Remove("chkListProductGroup$1");
        browser.Post("chkListProductGroup$1");
        browser.Form["ddListPriceGroupDate"] = "2";
        browser.Form["radioOrderBy"] = "ProductName";
        string searched = browser.Post(button: "btnSearch");
        // The search is remembered for the session, so page=1 reruns it with the same date, order
        // and unticked group.
        string html = browser.Get("?page=1");
        Assert.Equal(new[] { "Fried Rice", "Pad Thai" }, Products(html));
        Assert.Equal(Products(searched), Products(html));
        // 52.00 comes from the prices of the second price-group date.
        Assert.Equal("52.00", browser.Form["txtPriceGroup1_Mode1_1"]);
        Assert.Equal("2", browser.Form["ddListPriceGroupDate"]);
        Assert.Equal("ProductName", browser.Form["radioOrderBy"]);
        Assert.False(browser.Form.ContainsKey("chkListProductGroup$1"));
    }

    [Theory]
    [InlineData("btnSave1")]
    [InlineData("btnSave2")]
    public void SaveWritesTheTypedPrices(string button)
    {
        browser.Get();
        browser.Post(button: "btnSearch");
        browser.Form["txtPriceGroup1_Mode1_1"] = "70";
        // 'abc' is not a number, so product 1's take-away price stays 55.00.
        browser.Form["txtPriceGroup1_Mode2_1"] = "abc";
        // Clearing an existing price deletes its row, so no product 2, group 1, mode 1 row
        // remains.
        browser.Form["txtPriceGroup1_Mode1_2"] = "";
        // txtNew fields insert rows with fresh ProductPriceIDs 8, 9 and 10. The thousands
        // separator is accepted and stored as 1250.50.
        browser.Form["txtNewPriceGroup1_Mode2_2"] = "1,250.50";
        browser.Form["txtNewPriceGroup2_Mode2_2"] = "9";
        browser.Form["txtNewPriceGroup1_Mode1_4"] = "30";
        string html = browser.Post(button: button);
        Assert.Contains("alert('Edit success.');location.replace('setNewProductGroupPrice.aspx?page=1');", html);
        // Columns are ProductPriceID, ProductID, PriceGroupID, SaleMode, ProductPrice and
        // MainPrice.
        Assert.Equal(string.Join("\n",
                "1\t1\t1\t1\t70.00\t1",
                "2\t1\t1\t2\t55.00\t1",
                "4\t3\t1\t1\t1250.50\t1",
                "6\t1\t2\t1\t45.00\t1",
                "8\t2\t1\t2\t1250.50\t1",
                "9\t2\t2\t2\t9.00\t1",
                "10\t4\t1\t1\t30.00\t1"),
            Browser.Sql("SELECT ProductPriceID, ProductID, PriceGroupID, SaleMode, ProductPrice, MainPrice FROM productpricegroupdata WHERE PriceGroupDateID = 1 ORDER BY ProductPriceID"));
        // Every product on the saved page gets an UpdateDate, including product 3, whose price was
        // not edited.
        Assert.Equal("1\n2\n3\n4", Browser.Sql("SELECT ProductID FROM products WHERE UpdateDate IS NOT NULL ORDER BY ProductID"));
        browser.Get("?page=1");
        Assert.Equal("70.00", browser.Form["txtPriceGroup1_Mode1_1"]);
        Assert.Equal("1,250.50", browser.Form["txtPriceGroup1_Mode2_2"]);
        browser.Form["txtProductData"] = "Latte";
        browser.Post(button: "btnSearch");
        browser.Form["txtPriceGroup1_Mode1_3"] = "";
        // Clearing Latte's only price after a narrowed search leaves product 3 with no price rows
        // at all.
        Assert.Contains("alert('Edit success.')", browser.Post(button: button));
        Assert.Equal("", Browser.Sql("SELECT ProductPrice FROM productpricegroupdata WHERE ProductID = 3"));
    }

    [Fact]
    public void RestrictedPageShowsAndSavesSaleModeOneOnly()
    {
        Browser.Sql("UPDATE ProgramPropertyValue SET PropertyValue = '1' WHERE ProgramTypeID = 2 AND PropertyID = 14 AND KeyID = 1");
        browser.Get();
        string html = browser.Post(button: "btnSearch");
        Assert.Contains(">Eat In</th>", html);
        Assert.DoesNotContain(">Take Away</th>", html);
        browser.Form["txtPriceGroup1_Mode1_1"] = "71";
        browser.Form["txtPriceGroup1_Mode2_1"] = "72";
        // This hand-added hidden field aims at a take-away cell the restricted page never
        // rendered, yet the save changes only the sale mode 1 row, and row 2 keeps 55.00.
        browser.Form["hdPriceGroup1_Mode2_1"] = "1_1_1_2";
        browser.Post(button: "btnSave1");
        Assert.Equal("71.00\n55.00", Browser.Sql("SELECT ProductPrice FROM productpricegroupdata WHERE ProductPriceID IN (1, 2) ORDER BY ProductPriceID"));
    }
}
