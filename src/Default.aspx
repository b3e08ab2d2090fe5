<%@ Page Language="C#" Inherits="DefaultPage" %>
<%@ Register TagPrefix="ft" TagName="ReportGrid" Src="~/ftreportgriductab.ascx" %>
<!DOCTYPE html>
<html>
<head><title>Orders report</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Orders report</h1>
        <asp:Label ID="lblCommand" runat="server" />
        <ft:ReportGrid ID="grid" runat="server" />
    </form>
</body>
</html>
