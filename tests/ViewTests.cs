/*
 * Renders a page holding the View module control for module 401 and checks where each placement's
 * script lands in the HTML. Head goes inside head, and Upper goes right after the body's opening
 * tag behind a marker comment. InPlace goes inside the module's pane with its token replaced, and
 * Lower goes at the end of body. Disabled and External scripts are not written at all.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Beltetor.Scriptagility;
using DotNetNuke.Entities.Modules;
using Xunit;

namespace Tests
{
    public class ViewTests
    {
        // The tab page as the host builds it: head, a "body" control, the module in a pane.
        private class TabPage : Page
        {
            /// <summary>
            /// Builds the host's layout: a head for Head scripts and a body with id "body" around
            /// the pane, so the test can see scripts placed before and after the module's own
            /// markup.
            /// </summary>
            protected override void OnInit(EventArgs e)
            {
                var body = new HtmlGenericControl("body") { ID = "body" };
                var pane = new System.Web.UI.WebControls.PlaceHolder();
                Controls.Add(new HtmlHead());
                Controls.Add(body);
                body.Controls.Add(new LiteralControl("<main>"));
                body.Controls.Add(pane);
                body.Controls.Add(new LiteralControl("</main>"));
                pane.Controls.Add(new View { ModuleConfiguration = new ModuleController().GetModule(401, 1) });
                base.OnInit(e);
            }
        }

        [Fact]
        public void Render_PutsEachPlacementWhereItBelongs()
        {
            const int moduleId = 401;
            // The View looks up its configuration by module and tab, so the module is registered
            // before the page is built.
            new ModuleController().AddModule(new ModuleInfo { ModuleID = moduleId, TabID = 1, ModuleTitle = "T" });
            Web.DeleteScripts(moduleId);
            foreach (ScriptInfo.EPlacement placement in Enum.GetValues(typeof(ScriptInfo.EPlacement)))
            {
                // One script per placement, named after it and holding its name plus the module id
                // token. Only InPlace asks for token replacement, so only it should read
                // "InPlace401".
                new ScriptInfo { ModuleId = moduleId, ScriptName = placement.ToString(), Placement = placement, Script = placement + "[Module:ModuleID]", EnableTokenReplace = placement == ScriptInfo.EPlacement.InPlace }.SaveScript();
            }

            var writer = new StringWriter();
            HttpContext context = Web.Request("Default.aspx", "", writer);
            ((IHttpHandler)new TabPage()).ProcessRequest(context);
            context.Response.Flush();
            string html = writer.ToString();

            // Line breaks are removed so that the patterns can span lines.
            Assert.Matches("<head>.*Head\\[Module:ModuleID\\].*</head>", html.Replace("\n", ""));
            Assert.Matches("<body id=\"body\">\\s*<!--Scriptagility401Upper-->\\s*Upper.*<main>.*InPlace401.*</main>.*Lower\\[Module:ModuleID\\]\\s*</body>", html.Replace("\n", ""));
            // Disabled and External scripts are never written into the page.
            Assert.DoesNotContain("Disabled[", html);
            Assert.DoesNotContain("External[", html);
        }
    }
}
