<%@ Control Language="C#" Inherits="FTReportGridUC" %>
<%@ Register TagPrefix="ft" Namespace="FTWebControl" Assembly="FTReportGrid" %>
<div id="divControls" runat="server">
    <asp:ImageButton ID="imgPrintPreview" runat="server" AlternateText="Print preview" OnClientClick="window.print(); return false;" />
    <asp:ImageButton ID="imgPrint" runat="server" AlternateText="Print" OnClientClick="window.print(); return false;" />
    <asp:ImageButton ID="imgExcel" runat="server" AlternateText="Export to Excel" OnClick="imgExcel_Click" />
    <asp:ImageButton ID="imgEmail" runat="server" AlternateText="Email" OnClientClick="return false;" />
    <span id="lblPageSize" runat="server">Rows per page:
        <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
            <asp:ListItem>10</asp:ListItem>
            <asp:ListItem>20</asp:ListItem>
            <asp:ListItem>50</asp:ListItem>
        </asp:DropDownList>
    </span>
</div>
<div id="divEmail" runat="server">
    <ft:FTWebLabel ID="lblEmail" runat="server" AssociatedControlID="txtEmail" Text="Email to:" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Button ID="btnEmail" runat="server" Text="Send" OnClick="btnEmail_Click" />
</div>
<ft:FTWebLabel ID="lblMessage" runat="server" />
<asp:GridView ID="gvFTGrid" runat="server" AllowPaging="true" CustomPaging="true"
    OnPageIndexChanging="gvFTGrid_PageIndexChanging" OnRowDataBound="gvFTGrid_RowDataBound" OnRowCommand="gvFTGrid_RowCommand" />
