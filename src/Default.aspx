<%@ Page Language="C#" Inherits="DefaultPage" %>
<!DOCTYPE html>
<html>
<head><title>Orders report</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Orders report</h1>
        <asp:Label ID="lblCommand" runat="server" />
        <asp:PlaceHolder ID="phGrid" runat="server" />
    </form>
</body>
</html>
