/*
 * Builds an admin page for editing product prices per price group, sale mode and price-group date
 * period. Page_Load reads a program property row to decide whether the feature is open, fills the
 * filter lists on the first request and, when a page query string and saved Session filters exist,
 * restores those filters and renders that page of the grid. btnSearch_Click stores the chosen
 * filters in Session and calls createProductPriceGroupDataTable, which queries products and
 * existing prices and hands them to genProductPriceGroupDataTable to emit an HTML table of named
 * input boxes. saveData reads those inputs back by name, walking the product table kept in
 * Session, and turns them into UPDATE, DELETE and INSERT statements. All queries share the one
 * connection opened in Page_Load and closed in Page_Unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Globalization;
using System.Text;

using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using ClsService;

public partial class Preferences_setNewProductGroupPrice : System.Web.UI.Page
{
    /// <summary>
    /// Replaced on every request by the connection from db.EstablishConnection in Page_Load; every
    /// query method on the page passes this field to db, and Page_Unload closes it.
    /// </summary>
    MySqlConnection conn = new MySqlConnection();
    CDBUtil db = new CDBUtil();
    /// <summary>
    /// Supplies the DateFormat and CurrencyFormat columns, always read from the first row of
    /// getProperty's result.
    /// </summary>
    PropertyService property = new PropertyService();
    /// <summary>
    /// Background colour of both header rows written by genProductPriceGroupDataTable.
    /// </summary>
    public string columnHeaderColor = "#507093";
    /// <summary>
    /// Background colour of the date-period row that heads the grid's product rows.
    /// </summary>
    public string summaryColor = "#EBEBEB";
    /// <summary>
    /// Set in Page_Load from the property row's PropertyValue when it isn't "0"; when it is "1",
    /// getSaleMode and getPriceGroupMode restrict results to sale mode 1. Event handlers run after
    /// Page_Load, so they see the value set on the same request.
    /// </summary>
    public string programPropertyValue = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Language defaults to 2 when none is set; createProductPriceGroupDataTable reads it and
        // genProductPriceGroupDataTable uses lang 2 to pick its alternate no-data text.
        if (Session["LangID"] == null)
        {
            Session["LangID"] = 2;
        }
        try
        {
            string productGroup = "";
            string productDept = "";
            string priceGroup = "";
            string priceGroupDate = "";
            string productData = "";
            string orderBy = "";

            string[] arrProductGroup = null;
            string[] arrProductDept = null;
            string[] arrPriceGroup = null;

            // Page 1 unless the query string supplies another; it selects which date period
            // genProductPriceGroupDataTable expands.
            int page = 1;

            DataTable rsPropertyValue = new DataTable();

            // Save buttons start hidden on every request; createProductPriceGroupDataTable shows
            // them again only when its product query returns rows.
            btnSave1.Visible = false;
            btnSave2.Visible = false;

            lbError.Text = "";
            // The connection must be open before any list is built, since every create method
            // passes conn to db.List.
            conn = db.EstablishConnection();

            // The PropertyValue of this single property row decides the page: "0" hides the editor
            // and shows a message, any other value opens it and is kept in programPropertyValue.
            // If no row matches, neither branch runs and no list is filled.
            string sql = "SELECT * FROM ProgramPropertyValue WHERE ProgramtypeID = 2 AND PropertyID =14 AND KeyID = 1";
            rsPropertyValue = db.List(sql, conn);
            if (rsPropertyValue.Rows.Count > 0)
            {
                if (rsPropertyValue.Rows[0]["PropertyValue"].ToString() != "0")
                {
                    programPropertyValue = rsPropertyValue.Rows[0]["PropertyValue"].ToString();
                    chkPermission.Visible = true;
                    // Lists are only filled on the first request; on postbacks the existing items
                    // are reused and the event handlers rebuild only the department list.
                    if (!Page.IsPostBack)
                    {
                        // "-1" means no filter, so every non-deleted group is listed and selected.
                        createChkListProductGroup("-1");
                        createChkListPriceGroup();
                        createDDListPriceGroupDate();
                        createradioListOrderBy();

                        // Reached from the pager links and from the redirect after a save, both of
                        // which carry page in the query string. Only SesProductGroup is checked,
                        // yet all six Session keys are read, so btnSearch_Click must already have
                        // written all of them.
                        if (Request.QueryString.Get("page") != null && Session["SesProductGroup"] != null)
                        {
                            // A non-numeric page value makes Convert.ToInt32 throw, which the
                            // catch below reports in lbError.
                            page = Convert.ToInt32(Request.QueryString.Get("page"));

                            productGroup = Session["SesProductGroup"].ToString();
                            productDept = Session["SesProductDept"].ToString();
                            priceGroup = Session["SesPriceGroup"].ToString();
                            priceGroupDate = Session["SesPriceGroupDate"].ToString();
                            productData = Session["SesProductData"].ToString();
                            orderBy = Session["SesOrderBy"].ToString();

                            // The department list is rebuilt for only the saved groups before the
                            // saved department IDs are matched against it.
                            createChkListProductDeptByGroup(productGroup);
                            arrProductGroup = productGroup.Split(',');
                            arrProductDept = productDept.Split(',');
                            arrPriceGroup = priceGroup.Split(',');

                            txtProductData.Text = productData;
                            radioOrderBy.SelectedValue = orderBy;

                            // For each item the inner loop sets Selected true and stops on a
                            // match, or leaves it false after the last saved ID, so an item ends
                            // selected only if its value is in the saved list. An empty saved
                            // string splits to one empty ID, so every item ends unselected.
                            for (int i = 0; i < chkListProductGroup.Items.Count; i++)
                            {
                                for (int j = 0; j < arrProductGroup.Length; j++)
                                {
                                    if (chkListProductGroup.Items[i].Value == arrProductGroup[j])
                                    {
                                        chkListProductGroup.Items[i].Selected = true;
                                        break;
                                    }
                                    chkListProductGroup.Items[i].Selected = false;
                                }
                            }

                            // Same matching as above, against the department list just rebuilt for
                            // the saved groups.
                            for (int i = 0; i < chkListProductDept.Items.Count; i++)
                            {
                                for (int j = 0; j < arrProductDept.Length; j++)
                                {
                                    if (chkListProductDept.Items[i].Value == arrProductDept[j])
                                    {
                                        chkListProductDept.Items[i].Selected = true;
                                        break;
                                    }
                                    chkListProductDept.Items[i].Selected = false;
                                }
                            }

                            // Same matching for the price-group list.
                            for (int i = 0; i < chkListPriceGroup.Items.Count; i++)
                            {
                                for (int j = 0; j < arrPriceGroup.Length; j++)
                                {
                                    if (chkListPriceGroup.Items[i].Value == arrPriceGroup[j])
                                    {
                                        chkListPriceGroup.Items[i].Selected = true;
                                        break;
                                    }
                                    chkListPriceGroup.Items[i].Selected = false;
                                }
                            }

                            ddListPriceGroupDate.SelectedValue = priceGroupDate;

                            // Renders the requested page with the restored filters; this also
                            // refreshes Session["rsProduct"] for the next save.
                            createProductPriceGroupDataTable(productGroup, productDept, priceGroup, priceGroupDate, productData, orderBy, page);
                        }
                        else
                        {
                            // Fresh visit with no saved search: list every department, all
                            // selected.
                            createChkListProductDeptByGroup("-1");
                        }
                    }
                }
                else
                {
                    chkPermission.Visible = false;
                    lbPermission.Text = "This feature is not open.";
                }
            }
        }
        catch (Exception ex)
        {
            // Errors anywhere above, including ArgumentException from toIdList, are shown as
            // message plus stack trace in lbError instead of propagating.
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        lbError.Text = "";
        // Closes the connection opened in Page_Load once the request is done; any method that uses
        // conn must run before this.
        conn.Close();
    }

    // Check list data
    protected void createChkListProductGroup(String id)
    {
        // Fills the product-group check list with "Code : Name" labels and group IDs as values,
        // every item selected. An id of "" or "-1" lists all non-deleted groups; otherwise id must
        // be a comma list of integers, and toIdList throws on anything else, which the catch
        // reports. Items are inserted at position i, so the list is expected to be empty
        // beforehand.
        try
        {
            String stringSQL = "SELECT * FROM productgroup WHERE deleted=0";
            if (id != "" && id != "-1") stringSQL = stringSQL + " AND ProductGroupID IN(" + toIdList(id) + ")";

            DataTable rs = db.List(stringSQL, conn);

            for (int i = 0; i < rs.Rows.Count; i++)
            {
                chkListProductGroup.Items.Insert(i, rs.Rows[i]["ProductGroupCode"].ToString() + " : " + rs.Rows[i]["ProductGroupName"].ToString());
                chkListProductGroup.Items[i].Value = rs.Rows[i]["ProductGroupID"].ToString();
                chkListProductGroup.Items[i].Selected = true;
            }

        }
        catch (Exception er)
        {
            lbError.Text = er.Message + " : " + er.StackTrace;
        }
    }

    protected void createChkListProductDeptByGroup(String productGroupId)
    {
        // Same pattern as createChkListProductGroup for departments, filtered by each department's
        // ProductGroupID. An empty productGroupId adds no filter, so unchecking every group lists
        // every department.
        try
        {
            String stringSQL = "SELECT * FROM productdept WHERE deleted=0";
            if (productGroupId != "" && productGroupId != "-1") stringSQL = stringSQL + "\r\n AND ProductGroupID IN(" + toIdList(productGroupId) + ")";

            DataTable rs = db.List(stringSQL, conn);

            for (int i = 0; i < rs.Rows.Count; i++)
            {
                chkListProductDept.Items.Insert(i, rs.Rows[i]["ProductDeptCode"].ToString() + " : " + rs.Rows[i]["ProductDeptName"].ToString());
                chkListProductDept.Items[i].Value = rs.Rows[i]["ProductDeptID"].ToString();
                chkListProductDept.Items[i].Selected = true;
            }

        }
        catch (Exception er)
        {
            lbError.Text = er.Message + " : " + er.StackTrace;
        }
    }

    protected void createChkListPriceGroup()
    {
        // Lists every non-deleted price group, all selected.
        try
        {
            string stringSQL = "SELECT * FROM productpricegroup WHERE deleted=0";

            DataTable rs = db.List(stringSQL, conn);

            for (int i = 0; i < rs.Rows.Count; i++)
            {
                chkListPriceGroup.Items.Insert(i, rs.Rows[i]["PriceGroupName"].ToString());
                chkListPriceGroup.Items[i].Value = rs.Rows[i]["PriceGroupID"].ToString();
                chkListPriceGroup.Items[i].Selected = true;
            }
            // With zero or one price group the list is disabled so the user can't change the
            // selection.
            if (rs.Rows.Count > 1)
            {
                chkListPriceGroup.Enabled = true;
            }
            else
            {
                chkListPriceGroup.Enabled = false;
            }
        }
        catch (Exception er)
        {
            lbError.Text = er.Message + " : " + er.StackTrace;
        }
    }

    protected void createDDListPriceGroupDate()
    {
        try
        {
            // Each drop-down item shows FromDate-ToDate in the DateFormat from the first property
            // row, formatted with en-GB culture, and carries PriceGroupDateID as its value.
            // Nothing is selected explicitly, so the first item is the default. An empty property
            // table makes Rows[0] throw, which the catch reports.
            string stringSQL = "SELECT DISTINCT PriceGroupDateID,FromDate,ToDate FROM productpricegroupdate WHERE deleted=0";

            DataTable rs = db.List(stringSQL, conn);
            DataTable rsProperty = property.getProperty(db, conn);

            for (int i = 0; i < rs.Rows.Count; i++)
            {
                ddListPriceGroupDate.Items.Insert(i, Convert.ToDateTime(rs.Rows[i]["FromDate"]).ToString(rsProperty.Rows[0]["DateFormat"].ToString(),
                                                    new System.Globalization.CultureInfo("en-GB")) + "-" + Convert.ToDateTime(rs.Rows[i]["ToDate"]).ToString(rsProperty.Rows[0]["DateFormat"].ToString(),
                                                    new System.Globalization.CultureInfo("en-GB")));
                ddListPriceGroupDate.Items[i].Value = rs.Rows[i]["PriceGroupDateID"].ToString();
            }
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    protected void createradioListOrderBy()
    {
        // These values must stay in step with toOrderByColumn, which maps anything else back to
        // ProductCode.
        string[] orderByValue = new string[]
        {
            "ProductCode",
            "ProductName",
            "ProductGroupCode",
            "ProductDeptCode"
        };

        try
        {
            for (int i = 0; i < orderByValue.Length; i++)
            {
                radioOrderBy.Items.Insert(i, orderByValue[i]);
                radioOrderBy.Items[i].Value = orderByValue[i];
            }
            // ProductCode is the default sort.
            radioOrderBy.Items[0].Selected = true;
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    // EVENTS
    protected void chkListProductGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        string productGroup = "";
        int countProductGroup = 0;

        try
        {
            // Rebuilds the department list from the currently checked groups whenever the group
            // selection changes. The IDs are joined without a trailing comma, e.g. checking groups
            // 3 and 7 gives "3,7"; with none checked the list is "" and all departments appear.
            for (int i = 0; i < chkListProductGroup.Items.Count; i++)
            {
                if (chkListProductGroup.Items[i].Selected == true)
                {
                    if (countProductGroup != 0) productGroup = productGroup + ",";
                    productGroup += chkListProductGroup.Items[i].Value;
                    countProductGroup++;
                }
            }
            // Clearing first is required because createChkListProductDeptByGroup inserts its items
            // from index 0 upward.
            chkListProductDept.Items.Clear();
            createChkListProductDeptByGroup(productGroup);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Collects the current filters, stores them in Session and renders page 1. Page_Load reads
        // these keys back for paging and after a save, and saveData uses SesPriceGroup to know
        // which price groups to read from the form.
        string productGroup = "";
        string productDept = "";
        string priceGroup = "";
        string priceGroupDate = "";
        string productData = txtProductData.Text;
        string orderBy = radioOrderBy.SelectedValue;
        int i = 0;

        int page = 1;

        try
        {
            // Each of the three loops joins the checked values into a comma list such as "2,5,9";
            // i counts how many were added so a comma goes before every value but the first.
            i = 0;
            for (int index = 0; index < chkListProductGroup.Items.Count; index++)
            {
                if (chkListProductGroup.Items[index].Selected == true)
                {
                    if (i != 0) productGroup = productGroup + ",";
                    productGroup += chkListProductGroup.Items[index].Value;
                    i++;
                }
            }
            i = 0;
            for (int index = 0; index < chkListProductDept.Items.Count; index++)
            {
                if (chkListProductDept.Items[index].Selected == true)
                {
                    if (i != 0) productDept = productDept + ",";
                    productDept += chkListProductDept.Items[index].Value;
                    i++;
                }
            }
            i = 0;
            for (int index = 0; index < chkListPriceGroup.Items.Count; index++)
            {
                if (chkListPriceGroup.Items[index].Selected == true)
                {
                    if (i != 0) priceGroup = priceGroup + ",";
                    priceGroup += chkListPriceGroup.Items[index].Value;
                    i++;
                }
            }

            // The drop-down gives a single date-period ID; an empty list yields "", which makes
            // createProductPriceGroupDataTable show an alert instead of a grid.
            priceGroupDate = ddListPriceGroupDate.SelectedValue;

            Session["SesProductGroup"] = productGroup;
            Session["SesProductDept"] = productDept;
            Session["SesPriceGroup"] = priceGroup;
            Session["SesPriceGroupDate"] = priceGroupDate;
            Session["SesProductData"] = productData;
            Session["SesOrderBy"] = orderBy;

            // A new search always starts from page 1.
            createProductPriceGroupDataTable(productGroup, productDept, priceGroup, priceGroupDate, productData, orderBy, page);

        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    protected void linkSelectAll_Click(object sender, EventArgs e)
    {
        string productGroup = "";
        try
        {
            // Checks every group and rebuilds the department list for all of their IDs, leaving
            // every department checked.
            for (int i = 0; i < chkListProductGroup.Items.Count; i++)
            {
                chkListProductGroup.Items[i].Selected = true;
                if (i != 0) productGroup = productGroup + ",";
                productGroup += chkListProductGroup.Items[i].Value;
            }
            chkListProductDept.Items.Clear();
            createChkListProductDeptByGroup(productGroup);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

    }

    protected void linkClearAll_Click(object sender, EventArgs e)
    {
        try
        {
            // Unchecks every group, then lists every department ("-1" means no filter), all
            // checked.
            for (int i = 0; i < chkListProductGroup.Items.Count; i++)
            {
                chkListProductGroup.Items[i].Selected = false;
            }
            chkListProductDept.Items.Clear();
            createChkListProductDeptByGroup("-1");
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    // METHODS
    protected void createProductPriceGroupDataTable(string productGroup, string productDept, string priceGroup, String priceGroupDate, String productData, String orderBy, int page)
    {
        // Renders the grid for the given filters, or queues an alert when price group or date
        // period is empty. Each comma list passes through toIdList and orderBy through
        // toOrderByColumn before going into SQL, so a bad ID throws and the catch reports it. The
        // product list is kept in Session["rsProduct"]; saveData walks that same table later, so
        // the form fields it reads are those of the latest render.
        try
        {
            String scriptScreen = "";
            String genScreen = "";
            String stringSQL = "";
            int lang = Convert.ToInt32(Session["LangID"]);

            DataTable rs = new DataTable();
            DataTable rsPriceGroup = new DataTable();
            DataTable rsPriceGroupDate = new DataTable();
            DataTable rsPriceGroupMode = new DataTable();
            DataTable rsProduct = new DataTable();

            if (priceGroup != "" && priceGroupDate != "")
            {
                priceGroup = toIdList(priceGroup);
                priceGroupDate = toIdList(priceGroupDate);
                // Empty group or department lists mean no filter on that column and stay "".
                if (productGroup != "") productGroup = toIdList(productGroup);
                if (productDept != "") productDept = toIdList(productDept);
                orderBy = toOrderByColumn(orderBy);

                // Price group names for the header, in query order, which also fixes the column
                // order of the grid.
                stringSQL = "SELECT * FROM productpricegroup WHERE deleted=0 AND PriceGroupID IN(" + priceGroup + ")";
                rsPriceGroup = db.List(stringSQL, conn);

                // Date periods sorted by FromDate, so page numbers follow date order.
                stringSQL = "SELECT DISTINCT PriceGroupDateID,FromDate,ToDate FROM productpricegroupdate WHERE deleted=0 AND PriceGroupDateID IN(" + priceGroupDate + ") ORDER BY FromDate";
                rsPriceGroupDate = db.List(stringSQL, conn);

                // Sale-mode columns come from the salemode table, not from existing price data, so
                // every mode gets an input box even where no price exists yet.
                rsPriceGroupMode = getSaleMode();

                // Products are filtered by group, department and a text match on code or name;
                // GROUP BY p.ProductID keeps one row per product.
                stringSQL = "SELECT *";
                stringSQL += "\r\n FROM products AS p";
                stringSQL += "\r\n LEFT JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
                stringSQL += "\r\n LEFT JOIN productgroup AS pg ON(pd.ProductGroupID=pg.ProductGroupID)";
                stringSQL += "\r\n WHERE p.Deleted=0 AND p.ProductID > 0";
                if (productGroup != "") stringSQL = stringSQL + "\r\n AND pg.ProductGroupID IN(" + productGroup + ")";
                if (productDept != "") stringSQL = stringSQL + "\r\n AND pd.ProductDeptID IN(" + productDept + ")";
                // The search text is escaped with MySqlHelper.EscapeString and wrapped in %...% so
                // it matches anywhere in the code or name.
                if (productData != "") stringSQL = stringSQL + "\r\n AND (p.ProductCode LIKE '%" + MySqlHelper.EscapeString(productData) + "%' OR p.ProductName LIKE '%" + MySqlHelper.EscapeString(productData) + "%')";
                stringSQL += "\r\n GROUP BY p.ProductID";
                stringSQL = stringSQL + "\r\n ORDER BY " + orderBy;

                rsProduct = db.List(stringSQL, conn);
                Session["rsProduct"] = rsProduct;
                // Existing price rows for the same filters plus the chosen price groups and date
                // periods; genProductPriceGroupDataTable looks up each cell in this table.
                stringSQL = "SELECT pgdata.PriceGroupDateID,pgdata.PriceGroupID,pgdata.ProductPrice,pgdata.SaleMode,";
                stringSQL += "\r\n p.ProductID,p.ProductCode,p.ProductName,pd.ProductDeptID,pd.ProductDeptCode,pd.ProductDeptName,";
                stringSQL += "\r\n pg.ProductGroupID,pg.ProductGroupCode,pg.ProductGroupName";
                stringSQL += "\r\n FROM productpricegroupdata AS pgdata";
                stringSQL += "\r\n LEFT JOIN products AS p ON(pgdata.ProductID=p.ProductID)";
                stringSQL += "\r\n LEFT JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
                stringSQL += "\r\n LEFT JOIN productgroup AS pg ON(pd.ProductGroupID=pg.ProductGroupID)";
                stringSQL += "\r\n WHERE 1=1";
                if (productGroup != "") stringSQL = stringSQL + "\r\n AND pg.ProductGroupID IN(" + productGroup + ")";
                if (productDept != "") stringSQL = stringSQL + "\r\n AND pd.ProductDeptID IN(" + productDept + ")";
                stringSQL = stringSQL + "\r\n AND pgdata.PriceGroupID IN(" + priceGroup + ")";
                stringSQL = stringSQL + "\r\n AND pgdata.PriceGroupDateID IN(" + priceGroupDate + ")";
                if (productData != "") stringSQL = stringSQL + "\r\n AND (p.ProductCode LIKE '%" + MySqlHelper.EscapeString(productData) + "%' OR p.ProductName LIKE '%" + MySqlHelper.EscapeString(productData) + "%')";
                stringSQL = stringSQL + "\r\n ORDER BY " + orderBy + ",SaleMode";

                rs = db.List(stringSQL, conn);

                // Save buttons appear only when there are products to edit.
                if (rsProduct.Rows.Count > 0)
                {
                    btnSave1.Visible = true;
                    btnSave2.Visible = true;
                }

                genScreen = genProductPriceGroupDataTable(rsPriceGroup, rsPriceGroupDate, rsPriceGroupMode, rsProduct, rs, lang, page);

                lbTable.Text = genScreen;
            }
            else
            {
                scriptScreen = "alert('Please select price group and price group date.');";
            }
            // On success scriptScreen is empty, so an empty startup script is registered under the
            // same key the alert would use.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "reference_script", scriptScreen, true);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    protected void btnSave1_Click(object sender, EventArgs e)
    {
        // Both save buttons run the same save.
        saveData();
    }
    protected void btnSave2_Click(object sender, EventArgs e)
    {
        saveData();
    }
    protected void saveData()
    {
        try
        {
            // Turns the posted grid back into SQL. For every product in Session["rsProduct"],
            // every price group in SesPriceGroup and every sale mode, it reads the text box and
            // hidden key by the names genProductPriceGroupDataTable gave them. A box for an
            // existing price is updated when it holds a number and deleted when emptied; a box for
            // a new price is inserted only when it holds a number. All statements are batched and
            // run after the loops finish.
            String scriptScreen = "";
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlUpdateProduct = new StringBuilder();

            String stringSQL = "";
            String priceGroupDate = "";
            String priceGroup = "";
            String inputPrice = "";
            String inputNewPrice = "";
            String inputPriceKey = "";
            String inputNewPriceKey = "";
            String productId = "";

            int maxProductPriceId = 0;
            int cProduct = 0;
            bool setProduct = false;

            string[] arrPriceGroup = null;
            string[] arrMode = null;
            string[] arrDataInput = null;

            DataTable rsPriceGroupMode = new DataTable();
            DataTable rs = new DataTable();
            DataRow[] foundRows;

            // Session["rsProduct"] and SesPriceGroup must come from the search that rendered the
            // form; if they are absent these reads throw and the catch reports it.
            DataTable rsProduct = (DataTable)Session["rsProduct"];

            priceGroup = Session["SesPriceGroup"].ToString();
            arrPriceGroup = priceGroup.Split(',');

            priceGroupDate = Session["SesPriceGroupDate"].ToString();

            rsPriceGroupMode = getSaleMode();
            foundRows = rsPriceGroupMode.Select();
            // Sale-mode IDs as strings, in the order getSaleMode returns them, matching the
            // rendered columns.
            arrMode = Array.ConvertAll(foundRows, row => row["SaleModeID"].ToString());

            // Rows with a NULL ProductPrice are removed before MAX is read, so new IDs count only
            // from the rows that remain.
            stringSQL = "SELECT * FROM productpricegroupdata WHERE ProductPrice IS NULL";

            rs = db.List(stringSQL, conn);

            if (rs.Rows.Count > 0)
            {
                stringSQL = "DELETE FROM productpricegroupdata WHERE ProductPrice IS NULL";
                db.sqlExecute(stringSQL, conn);
            }
            // New rows get ProductPriceID values counting up from the current maximum, e.g. a
            // maximum of 120 gives 121, 122 and so on; an empty table gives "" here, so numbering
            // starts at 1.
            stringSQL = "SELECT MAX(ProductPriceID) AS MaxProductPriceID FROM productpricegroupdata";

            rs = db.List(stringSQL, conn);
            if (rs.Rows[0]["MaxProductPriceID"].ToString() != "")
            {
                maxProductPriceId = Convert.ToInt32(rs.Rows[0]["MaxProductPriceID"]);
            }

            // PRODUCT
            for (int indexProduct = 0; indexProduct < rsProduct.Rows.Count; indexProduct++)
            {
                // setProduct makes sure each product ID goes into productId once, however many of
                // its cells change.
                setProduct = false;
                // PRICE GROUP
                for (int indexPriceGroup = 0; indexPriceGroup < arrPriceGroup.Length; indexPriceGroup++)
                {
                    // An empty sale-mode table gives an upper bound of -1, so nothing is read for
                    // that product.
                    if (foundRows.GetUpperBound(0) >= 0)
                    {
                        // SALE MODE
                        for (int indexMode = 0; indexMode < arrMode.Length; indexMode++)
                        {
                            // Field names follow prefix + price group ID + "_Mode" + sale mode ID
                            // + "_" + product ID, e.g. txtPriceGroup4_Mode1_55; a field not
                            // present in the post comes back null.
                            inputPrice = Request.Form["txtPriceGroup" + arrPriceGroup[indexPriceGroup] + "_Mode" + arrMode[indexMode] + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString()];
                            inputPriceKey = Request.Form["hdPriceGroup" + arrPriceGroup[indexPriceGroup] + "_Mode" + arrMode[indexMode] + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString()];

                            inputNewPrice = Request.Form["txtNewPriceGroup" + arrPriceGroup[indexPriceGroup] + "_Mode" + arrMode[indexMode] + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString()];
                            inputNewPriceKey = Request.Form["hdNewPriceGroup" + arrPriceGroup[indexPriceGroup] + "_Mode" + arrMode[indexMode] + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString()];

                            // The hidden key holds dateID_priceGroupID_productID_saleModeID, e.g.
                            // "12_4_55_1"; it is used only when it has exactly four integer parts,
                            // and the WHERE clause is built from those parts.
                            if (inputPriceKey != null && inputPriceKey != "")
                            {
                                arrDataInput = inputPriceKey.Split('_');
                                if (arrDataInput.Length == 4 && isNumericKey(arrDataInput))
                                {
                                    // A box missing from the post gives null, which passes this
                                    // test but makes toSqlPrice return null, so nothing is
                                    // written; only a box posted empty reaches the DELETE branch.
                                    if (inputPrice != "")
                                    {
                                        string price = toSqlPrice(inputPrice);
                                        // Text that doesn't parse as a number is skipped without a
                                        // message.
                                        if (price != null)
                                        {
                                            sql.Append("\r\n UPDATE productpricegroupdata SET ProductPrice = " + price + " WHERE PriceGroupDateID=" + arrDataInput[0] + " AND PriceGroupID=" + arrDataInput[1] + " AND ProductID=" + arrDataInput[2] + " AND SaleMode=" + arrDataInput[3] + ";");
                                            if (!setProduct)
                                            {
                                                if (cProduct != 0)
                                                {
                                                    productId += ",";
                                                }
                                                productId += arrDataInput[2];
                                                cProduct++;
                                                setProduct = true;
                                            }
                                        }
                                    }
                                    else // DELETE
                                    {
                                        sql.Append("\r\n DELETE FROM productpricegroupdata WHERE PriceGroupDateID=" + arrDataInput[0] + " AND PriceGroupID=" + arrDataInput[1] + " AND ProductID=" + arrDataInput[2] + " AND SaleMode=" + arrDataInput[3] + ";");
                                        if (!setProduct)
                                        {
                                            if (cProduct != 0)
                                            {
                                                productId += ",";
                                            }
                                            productId += arrDataInput[2];
                                            cProduct++;
                                            setProduct = true;
                                        }
                                    }
                                }
                            }
                            // New-price keys are used only when the box is non-empty and parses;
                            // each insert takes the next ProductPriceID and fixed values for
                            // MainPrice (1), PriceRemark (NULL), PrepaidPrice (0) and
                            // AddingFromBranch (0).
                            if (inputNewPriceKey != null && inputNewPriceKey != "")
                            {
                                arrDataInput = inputNewPriceKey.Split('_');
                                if (arrDataInput.Length == 4 && inputNewPrice != "" && isNumericKey(arrDataInput) && toSqlPrice(inputNewPrice) != null)
                                {
                                    maxProductPriceId++;
                                    sql.Append("\r\n INSERT INTO productpricegroupdata(PriceGroupDateID,PriceGroupID,ProductPriceID,ProductID,ProductPrice,MainPrice,SaleMode,PriceRemark,PrepaidPrice,AddingFromBranch)");
                                    sql.Append("\r\n VALUES(" + arrDataInput[0] + "," + arrDataInput[1] + "," + maxProductPriceId + "," + arrDataInput[2] + "," + toSqlPrice(inputNewPrice) + ",1," + arrDataInput[3] + ",NULL,0,0);");

                                    if (!setProduct)
                                    {
                                        if (cProduct != 0)
                                        {
                                            productId += ",";
                                        }
                                        productId += arrDataInput[2];
                                        cProduct++;
                                        setProduct = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // After the loops productId is a comma list such as "55,60", and UpdateDate is stamped
            // for those products.
            if (productId != "")
            {
                sqlUpdateProduct.Append("\r\n UPDATE products SET UpdateDate = now() where ProductID IN(" + productId + ");");
            }
            // An ID joins productId exactly when a statement is appended, so the two builders are
            // filled together and this runs only when there is at least one change. The price
            // batch runs first, then the UpdateDate stamp.
            if (sql.ToString() != "" && sqlUpdateProduct.ToString() != "")
            {
                db.sqlExecute(sql.ToString(), conn);
                db.sqlExecute(sqlUpdateProduct.ToString(), conn);
                // The redirect to page 1 goes back through Page_Load, which rebuilds the grid from
                // the Session filters so the saved prices show.
                scriptScreen = "alert('Edit success.');location.replace('setNewProductGroupPrice.aspx?page=1');";
            }
            // With no changes scriptScreen stays empty and no alert or redirect is sent.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "reference_script", scriptScreen, true);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    /// <summary>
    /// True only when every part parses as an int, e.g. {"12","4","55","1"}; a single part such as
    /// "x" or "" makes it false. saveData checks this before placing the parts into SQL.
    /// </summary>
    private static bool isNumericKey(string[] arrDataInput)
    {
        int value;
        foreach (string item in arrDataInput)
        {
            if (!int.TryParse(item, out value)) return false;
        }
        return true;
    }

    /// <summary>
    /// Normalizes a comma list of IDs by trimming and re-printing each as an invariant integer,
    /// e.g. " 3, 07" gives "3,7". Any part that isn't an integer, including the empty string,
    /// throws ArgumentException, so callers check for "" before calling.
    /// </summary>
    private static string toIdList(string ids)
    {
        string[] items = ids.Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            int value;
            if (!int.TryParse(items[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new ArgumentException("Invalid ID list.");
            }
            items[i] = value.ToString(CultureInfo.InvariantCulture);
        }
        return string.Join(",", items);
    }

    /// <summary>
    /// Maps the order choice onto one of the four allowed column names; anything else, including
    /// null, falls back to ProductCode.
    /// </summary>
    private static string toOrderByColumn(string orderBy)
    {
        switch (orderBy)
        {
            case "ProductCode":
            case "ProductName":
            case "ProductGroupCode":
            case "ProductDeptCode":
                return orderBy;
            default:
                return "ProductCode";
        }
    }

    /// <summary>
    /// Parses a price for SQL with invariant culture after dropping every comma, so "1,250.50"
    /// becomes "1250.50"; null or text that fails to parse gives null, which callers treat as no
    /// usable value.
    /// </summary>
    private static string toSqlPrice(string input)
    {
        decimal value;
        if (input == null) return null;
        if (decimal.TryParse(input.Replace(",", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
        return null;
    }

    protected String genProductPriceGroupDataTable(DataTable rsPriceGroup, DataTable rsPriceGroupDate, DataTable rsPriceGroupMode, DataTable rsProduct, DataTable rs, int lang, int page)
    {
        // Builds the grid HTML: two header rows, then for the requested date period a summary row
        // followed by one row per product with an input box per price group and sale mode. Boxes
        // for existing prices use the txtPriceGroup/hdPriceGroup names and the rest use
        // txtNewPriceGroup/hdNewPriceGroup, which is how saveData tells updates from inserts. A
        // pager row links to the other date periods.
        StringBuilder strHTML = new StringBuilder();
        DataTable rsProperty = property.getProperty(db, conn);

        String noData = "No data.";
        String stringSQL = "";
        // One date period per page: page N shows the N-th row of rsPriceGroupDate, since
        // countPriceGroupDate must lie between showPage (N) and currentPage (N × 1).
        int pageSize = 1;
        int totalPage = 0;
        int startPage = 0;
        int endPage = 0;
        int showPage = page;
        int currentPage = page * pageSize;
        int i = 0;
        int countPriceGroupDate = 0;
        int countPriceGroupMode = 0;
        DataRow[] foundRows;

        // Ceiling division, e.g. 3 periods at 1 per page gives 3 pages; 0 periods give 0.
        totalPage = rsPriceGroupDate.Rows.Count / pageSize;
        if (rsPriceGroupDate.Rows.Count % pageSize != 0) totalPage++;

        try
        {
            // lang 2 switches the no-data text to its alternate wording.
            if (lang == 2) noData = "ไม่มีข้อมูล";

            strHTML.Append("<table>");

            strHTML.Append("<tr class='smallTdHeader' style='min-width: 980px; color: White; background-color: " + columnHeaderColor + ";font-weight: bold; height: 40px;'>");
            strHTML.Append("<th align='center' style='min-width: 60px;'>#</th>");
            strHTML.Append("<th align='center' style='min-width: 150px;'>Product Code</th>");
            strHTML.Append("<th align='center' style='min-width: 250px;'>Product Name</th>");
            // Each price-group header spans one column per sale mode; the inner loop just counts
            // rsPriceGroupMode rows.
            for (i = 0; i < rsPriceGroup.Rows.Count; i++)
            {
                countPriceGroupMode = 0;
                for (int indexPriceGroupMode = 0; indexPriceGroupMode < rsPriceGroupMode.Rows.Count; indexPriceGroupMode++)
                {
                    countPriceGroupMode++;
                }
                strHTML.Append("<th align='center' colspan='" + countPriceGroupMode + "' style='min-width: 80px;'>" + rsPriceGroup.Rows[i]["PriceGroupName"].ToString() + "</th>");
            }

            strHTML.Append("</tr>");

            strHTML.Append("<tr class='smallTdHeader' style='min-width: 980px; color: White; background-color: " + columnHeaderColor + ";font-weight: bold; height: 23px;'>");
            strHTML.Append("<th align='center' colspan='3'>Sale Mode</th>");

            // Here countPriceGroupMode accumulates across all groups, ending as groups × sale
            // modes, e.g. 2 groups and 3 modes give 6; later colspans use 3 plus this total to
            // cover the #, code and name columns.
            countPriceGroupMode = 0;
            for (i = 0; i < rsPriceGroup.Rows.Count; i++)
            {
                for (int indexPriceGroupMode = 0; indexPriceGroupMode < rsPriceGroupMode.Rows.Count; indexPriceGroupMode++)
                {
                    countPriceGroupMode++;
                    strHTML.Append("<th align='center' style='min-width: 60px;'>" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeName"].ToString() + "</th>");
                }
            }

            strHTML.Append("</tr>");


            // With no products a single no-data row is emitted and no date period is expanded,
            // though the pager below still runs.
            if (rsProduct.Rows.Count == 0)
            {
                strHTML.Append("<tr style='min-width:980px;height: 23px;'>");
                strHTML.Append("<td colspan='" + (3 + countPriceGroupMode) + "' align='center'>" + noData + "</td>");
                strHTML.Append("</tr>");
            }
            else
            {
                for (i = 0; i < rsPriceGroupDate.Rows.Count; i++)
                {
                    countPriceGroupDate++;
                    // countPriceGroupDate is the 1-based index of row i, so only the row for the
                    // requested page is expanded.
                    if (countPriceGroupDate >= showPage && countPriceGroupDate <= currentPage)
                    {
                        strHTML.Append("<tr style='min-width:980px;height: 23px; background-color: " + summaryColor + ";font-weight: bold;'>");
                        strHTML.Append("<td colspan='" + (3 + countPriceGroupMode) + "' align='left'>" + Convert.ToDateTime(rsPriceGroupDate.Rows[i]["FromDate"]).ToString(rsProperty.Rows[0]["DateFormat"].ToString(),
                                                                      new System.Globalization.CultureInfo("en-GB")) + " - " + Convert.ToDateTime(rsPriceGroupDate.Rows[i]["ToDate"]).ToString(rsProperty.Rows[0]["DateFormat"].ToString(),
                                                                      new System.Globalization.CultureInfo("en-GB")) + "</td>");

                        strHTML.Append("</tr>");
                        for (int indexProduct = 0; indexProduct < rsProduct.Rows.Count; indexProduct++)
                        {
                            strHTML.Append("<tr>");
                            strHTML.Append("<td align='center' style='padding-left:10px;'>" + (indexProduct + 1) + "</td>");
                            strHTML.Append("<td align='center'>" + rsProduct.Rows[indexProduct]["ProductCode"].ToString() +
                                           "</td>");
                            strHTML.Append("<td align='left'>" + rsProduct.Rows[indexProduct]["ProductName"].ToString() +
                                           "</td>");
                            for (int indexPriceGroup = 0; indexPriceGroup < rsPriceGroup.Rows.Count; indexPriceGroup++)
                            {
                                for (int indexPriceGroupMode = 0; indexPriceGroupMode < rsPriceGroupMode.Rows.Count; indexPriceGroupMode++)
                                {
                                    // Filter expression for DataTable.Select over the existing
                                    // price rows; all four parts are IDs taken from query results.
                                    stringSQL = "PriceGroupDateID = " + rsPriceGroupDate.Rows[countPriceGroupDate - 1]["PriceGroupDateID"].ToString();
                                    stringSQL = stringSQL + " AND ProductID = " + rsProduct.Rows[indexProduct]["ProductID"].ToString();
                                    stringSQL = stringSQL + " AND PriceGroupID = " + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString();
                                    stringSQL = stringSQL + " AND SaleMode = " + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString();

                                    foundRows = rs.Select(stringSQL);

                                    // A price counts as existing only if a row is found and its
                                    // ProductPrice is non-empty. The hidden key carries
                                    // dateID_priceGroupID_productID_saleModeID, and the box value
                                    // is formatted with CurrencyFormat from the property row.
                                    if (foundRows.GetUpperBound(0) >= 0 && foundRows[0]["ProductPrice"].ToString() != "")
                                    {
                                        strHTML.Append("<td align='center'><input type='hidden' name='hdPriceGroup" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_Mode" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "' value='" + rsPriceGroupDate.Rows[countPriceGroupDate - 1]["PriceGroupDateID"].ToString() + "_" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "_" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "'></input><input type='text' style='text-align:right;' name='txtPriceGroup" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_Mode" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "' value='" + Convert.ToDecimal(foundRows[0]["ProductPrice"]).ToString(rsProperty.Rows[0]["CurrencyFormat"].ToString()) + "' style='width:80px;'></input></td>");
                                    }
                                    else
                                    {
                                        // No price yet: an empty box with the New names, whose
                                        // hidden key has the same four-part layout.
                                        strHTML.Append("<td align='center'><input type='hidden' name='hdNewPriceGroup" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_Mode" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "' value='" + rsPriceGroupDate.Rows[countPriceGroupDate - 1]["PriceGroupDateID"].ToString() + "_" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "_" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "'></input><input type='text' style='text-align:right;' name='txtNewPriceGroup" + rsPriceGroup.Rows[indexPriceGroup]["PriceGroupID"].ToString() + "_Mode" + rsPriceGroupMode.Rows[indexPriceGroupMode]["SaleModeID"].ToString() + "_" + rsProduct.Rows[indexProduct]["ProductID"].ToString() + "' value='' style='width:80px;'></input></td>");
                                    }
                                }
                            }
                            strHTML.Append("</tr>");
                        }
                    }
                }
            }

            // แถวเพจ
            if (rsPriceGroupDate.Rows.Count >= pageSize)
            {
                // Page links come in windows of five: page 7 gives 6 to 10, page 3 gives 1 to 5,
                // and a multiple of five ends its own window, so page 10 also gives 6 to 10.
                if (page % 5 != 0)
                {
                    startPage = ((5 * (page / 5)) + 1);
                    endPage = (5 * (page / 5)) + 5;
                }
                else
                {
                    startPage = (page - 5) + 1;
                    endPage = page;
                }

                strHTML.Append("<tr><td align='right' colspan='" + (3 + countPriceGroupMode) + "'>");

                for (i = 1; i <= totalPage; i++)
                {
                    // "first" and a "..." back link precede the window once it starts after page
                    // 5.
                    if (i > 5 && i == startPage)
                    {
                        strHTML.Append("<a href='setNewProductGroupPrice.aspx?page=" + 1 + "' onClick='submitForm();'>first </a>");
                        strHTML.Append("<a href='setNewProductGroupPrice.aspx?page=" + (startPage - 1) + "' onClick='submitForm();'>... </a>");
                    }
                    if (i >= startPage && i <= endPage)
                    {
                        if (i != page)
                        {
                            // Links carry only page in the query string; the filters come back
                            // from Session in Page_Load.
                            strHTML.Append("<a href='setNewProductGroupPrice.aspx?page=" + i + "' onClick='submitForm();'>" + i + "</a>");
                        }
                        else
                        {
                            strHTML.Append(i);
                        }
                    }
                    // A "..." forward link and "last" follow the window when more pages exist
                    // beyond it.
                    if (i == endPage && i != totalPage)
                    {
                        strHTML.Append("<a href='setNewProductGroupPrice.aspx?page=" + (endPage + 1) + "' onClick='submitForm();'> ...</a>");
                        strHTML.Append("<a href='setNewProductGroupPrice.aspx?page=" + totalPage + "' onClick='submitForm();'> last</a>");
                    }

                    if (i != totalPage) strHTML.Append(" ");
                }

                strHTML.Append("</td></tr>");
            }
            // จบแถวเพจ

            strHTML.Append("</table>");
        }
        catch (Exception ex)
        {
            // On failure the error shows in lbError and the HTML built so far is still returned.
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

        return strHTML.ToString();
    }

    private DataTable getPriceGroupMode(string priceGroup, string priceGroupDate)
    {
        // Returns one row per price group and date period with comma lists of the distinct
        // sale-mode IDs (Group_Mode) and names (Group_Mode_Name) found in existing price data,
        // ordered by sale mode. Both arguments go through toIdList, so an empty or non-numeric
        // list throws and an empty table is returned with the error in lbError.
        String stringSQL = "";
        DataTable rsPriceGroupMode = new DataTable();
        try
        {
            stringSQL = "SELECT p.PriceGroupID,p.PriceGroupDateID,GROUP_CONCAT(DISTINCT CAST(p.SaleMode AS CHAR) ORDER BY p.SaleMode) AS Group_Mode,GROUP_CONCAT(DISTINCT s.SaleModeName ORDER BY p.SaleMode) AS Group_Mode_Name";
            stringSQL += "\r\n FROM productpricegroupdata AS p";
            stringSQL += "\r\n LEFT JOIN salemode AS s ON(p.SaleMode=s.SaleModeID AND s.Deleted=0)";
            stringSQL += "\r\n WHERE 1=1";
            stringSQL = stringSQL + "\r\n AND p.PriceGroupID IN(" + toIdList(priceGroup) + ")";
            stringSQL = stringSQL + "\r\n AND p.PriceGroupDateID IN(" + toIdList(priceGroupDate) + ")";
            if (programPropertyValue == "1") // จำกัด เฉพาะ sale mode = 1
            {
                stringSQL += "\r\n AND p.SaleMode = 1";
            }
            stringSQL += "\r\n GROUP BY p.PriceGroupID,p.PriceGroupDateID";
            stringSQL += "\r\n ORDER BY p.PriceGroupID,p.PriceGroupDateID";

            rsPriceGroupMode = db.List(stringSQL, conn);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

        return rsPriceGroupMode;
    }

    private DataTable getSaleMode()
    {
        // Lists non-deleted sale modes; these define the grid's columns and the form names
        // saveData reads, so both depend on the same programPropertyValue. On failure an empty
        // table is returned, which yields no sale-mode columns and nothing saved.
        String stringSQL = "";
        DataTable rsSaleMode = new DataTable();
        try
        {
            stringSQL += "SELECT * FROM salemode WHERE deleted=0";
            if (programPropertyValue == "1") // จำกัด เฉพาะ sale mode = 1
            {
                stringSQL += "\r\n AND SaleModeID = 1";
            }

            rsSaleMode = db.List(stringSQL, conn);
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }

        return rsSaleMode;
    }
}
