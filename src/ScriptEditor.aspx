<%@ Page Language="C#" AutoEventWireup="true" Inherits="Beltetor.Scriptagility.ScriptEditor" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Script Editor</title></head>
<body>
<asp:PlaceHolder ID="phWarning" runat="server">
    <p>The Script Editor is for the portal's administrators only.</p>
</asp:PlaceHolder>
<asp:PlaceHolder ID="phMain" runat="server" Visible="false">
    <p><asp:HyperLink ID="hypReturn" runat="server" Text="Return to the page" /></p>
    <p id="error" style="color: red"></p>
    <div id="scripts"></div>
    <template id="script">
        <form style="margin: 1em 0">
            <input name="ScriptName" placeholder="Name" />
            <select name="PlacementInt">
                <option value="0">Disabled</option><option value="1">Head</option><option value="2">Upper</option>
                <option value="3">InPlace</option><option value="4">Lower</option><option value="5">External</option>
            </select>
            <input name="ContentType" placeholder="Content type" />
            Order <input name="ScriptOrder" type="number" value="0" />
            <label><input name="EnableTokenReplace" type="checkbox" /> Token replace</label><br />
            <textarea name="Script" rows="8" cols="100"></textarea><br />
            <button type="button" name="save">Save</button> <button type="button" name="del">Delete</button>
            <button type="button" name="add">Add</button>
        </form>
    </template>
    <script>
        var moduleId = <%# ModuleId %>;
        var fields = ["ScriptName", "PlacementInt", "ContentType", "ScriptOrder", "Script"];

        function call(method, params, done) {
            var request = new XMLHttpRequest();
            request.open("POST", "ScriptagilityApi.ashx");
            request.onload = function () {
                var response = JSON.parse(request.responseText);
                document.getElementById("error").textContent = response.error ? response.error.message : "";
                if (!response.error) done(response.result);
            };
            request.send(JSON.stringify({ id: 1, method: method, params: params }));
        }

        function read(form, scriptId) {
            var info = { ScriptId: scriptId, ModuleId: moduleId, EnableTokenReplace: form.EnableTokenReplace.checked ? 1 : 0 };
            fields.forEach(function (name) { info[name] = form[name].value; });
            return info;
        }

        function show(script) {
            var form = document.getElementById("script").content.firstElementChild.cloneNode(true);
            var list = document.getElementById("scripts");
            if (script) {
                fields.forEach(function (name) { form[name].value = script[name]; });
                form.EnableTokenReplace.checked = script.EnableTokenReplace == 1;
                form.add.remove();
                form.save.onclick = function () { call("saveScript", [read(form, script.ScriptId)], load); };
                form.del.onclick = function () { call("deleteScript", [script.ScriptId], load); };
            } else {
                form.save.remove();
                form.del.remove();
                form.add.onclick = function () { call("addScript", [read(form, 0)], load); };
            }
            list.appendChild(form);
        }

        function load() {
            call("getScript", [moduleId], function (scripts) {
                document.getElementById("scripts").innerHTML = "";
                scripts.forEach(show);
                show(null);
            });
        }

        load();
    </script>
</asp:PlaceHolder>
</body>
</html>
