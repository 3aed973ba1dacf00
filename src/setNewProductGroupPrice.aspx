<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="setNewProductGroupPrice.aspx.cs" Inherits="Preferences_setNewProductGroupPrice" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Set New Product Group Price</title>
    <script type="text/javascript">
        function submitForm() {
            document.forms[0].submit();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lbPermission" runat="server" />
        <asp:Panel ID="chkPermission" runat="server">
            <table>
                <tr>
                    <td>Product Group</td>
                    <td>
                        <asp:LinkButton ID="linkSelectAll" runat="server" Text="Select all" OnClick="linkSelectAll_Click" />
                        <asp:LinkButton ID="linkClearAll" runat="server" Text="Clear all" OnClick="linkClearAll_Click" />
                        <asp:CheckBoxList ID="chkListProductGroup" runat="server" RepeatColumns="4" AutoPostBack="true" OnSelectedIndexChanged="chkListProductGroup_SelectedIndexChanged" />
                    </td>
                </tr>
                <tr>
                    <td>Product Dept</td>
                    <td><asp:CheckBoxList ID="chkListProductDept" runat="server" RepeatColumns="4" /></td>
                </tr>
                <tr>
                    <td>Price Group</td>
                    <td><asp:CheckBoxList ID="chkListPriceGroup" runat="server" RepeatColumns="4" /></td>
                </tr>
                <tr>
                    <td>Price Group Date</td>
                    <td><asp:DropDownList ID="ddListPriceGroupDate" runat="server" /></td>
                </tr>
                <tr>
                    <td>Product</td>
                    <td><asp:TextBox ID="txtProductData" runat="server" /></td>
                </tr>
                <tr>
                    <td>Order By</td>
                    <td><asp:RadioButtonList ID="radioOrderBy" runat="server" RepeatDirection="Horizontal" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></td>
                </tr>
            </table>
            <asp:Button ID="btnSave1" runat="server" Text="Save" OnClick="btnSave1_Click" />
            <asp:Label ID="lbTable" runat="server" />
            <asp:Button ID="btnSave2" runat="server" Text="Save" OnClick="btnSave2_Click" />
        </asp:Panel>
        <asp:Label ID="lbError" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
