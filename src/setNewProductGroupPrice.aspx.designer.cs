public partial class Preferences_setNewProductGroupPrice
{
    protected global::System.Web.UI.WebControls.Label lbPermission;
    protected global::System.Web.UI.WebControls.Panel chkPermission;
    protected global::System.Web.UI.WebControls.LinkButton linkSelectAll;
    protected global::System.Web.UI.WebControls.LinkButton linkClearAll;
    protected global::System.Web.UI.WebControls.CheckBoxList chkListProductGroup;
    protected global::System.Web.UI.WebControls.CheckBoxList chkListProductDept;
    protected global::System.Web.UI.WebControls.CheckBoxList chkListPriceGroup;
    protected global::System.Web.UI.WebControls.DropDownList ddListPriceGroupDate;
    protected global::System.Web.UI.WebControls.TextBox txtProductData;
    protected global::System.Web.UI.WebControls.RadioButtonList radioOrderBy;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.Button btnSave1;
    protected global::System.Web.UI.WebControls.Label lbTable;
    protected global::System.Web.UI.WebControls.Button btnSave2;
    protected global::System.Web.UI.WebControls.Label lbError;
}
