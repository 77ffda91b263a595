<%@ Page Language="C#" AutoEventWireup="false" Inherits="Example.TabPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Tab 1</title></head>
<body id="body" runat="server">
<nav><asp:PlaceHolder ID="actions" runat="server" /></nav>
<div class="module"><asp:PlaceHolder ID="pane" runat="server" /></div>
</body>
</html>
