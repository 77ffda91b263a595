/*
 * Drives the ScriptInclude handler through the Web request helper and checks what it writes for
 * one module's saved scripts. It covers all external scripts joined and minified, one script
 * chosen by name with its content type, a debug copy, and nothing for the name of a non-external
 * script.
 */
using System.IO;
using System.Web;
using Beltetor.Scriptagility;
using Xunit;

namespace Tests
{
    public class ScriptIncludeTests
    {
        /// <summary>
        /// Runs one request through a fresh ScriptInclude and returns the body it wrote, with the
        /// response content type in the out parameter.
        /// </summary>
        private static string Get(string query, out string contentType)
        {
            var writer = new StringWriter();
            HttpContext context = Web.Request("ScriptInclude.ashx", query, writer);
            new ScriptInclude().ProcessRequest(context);
            contentType = context.Response.ContentType;
            return writer.ToString();
        }

        [Fact]
        public void ProcessRequest_ServesExternalScriptsMinifiedOrByName()
        {
            const int moduleId = 501;
            // Clears the module's rows first so that scripts saved by earlier runs do not join the
            // output.
            Web.DeleteScripts(moduleId);
            new ScriptInfo { ModuleId = moduleId, ScriptName = "js", Placement = ScriptInfo.EPlacement.External, Script = "var  a = '[Module:ModuleID]'; // {{SYS:AppRoot}}\nb( '{{SYS:AppRoot}}' )", ScriptOrder = 1 }.SaveScript();
            new ScriptInfo { ModuleId = moduleId, ScriptName = "css", Placement = ScriptInfo.EPlacement.External, Script = "p  { color : red }", ContentType = "text/css", ScriptOrder = 2 }.SaveScript();
            new ScriptInfo { ModuleId = moduleId, ScriptName = "head", Placement = ScriptInfo.EPlacement.Head, Script = "head()" }.SaveScript();
            string contentType;

            // With no name, the external scripts come in ScriptOrder, each minified, joined by a
            // line break. {{SYS:AppRoot}} becomes "/" while [Module:ModuleID] stays as written,
            // and the line comment holding a token is dropped.
            Assert.Equal("var a='[Module:ModuleID]';b('/')\np{color:red}", Get("moduleId=501&tabId=1", out contentType));
            Assert.Equal("p{color:red}", Get("moduleId=501&tabId=1&scriptName=css", out contentType));
            Assert.Equal("text/css", contentType);
            // With debug=1 the named script is sent unminified as text/plain, with {{SYS:AppRoot}}
            // still replaced and a line break appended.
            Assert.Equal("var  a = '[Module:ModuleID]'; // /\nb( '/' )" + System.Environment.NewLine, Get("moduleId=501&tabId=1&scriptName=js&debug=1", out contentType));
            Assert.Equal("text/plain", contentType);
            // A Head script gives an empty body when asked for by name.
            Assert.Equal("", Get("moduleId=501&tabId=1&scriptName=head", out contentType));
        }
    }
}
