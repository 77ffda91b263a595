/*
 * Renders a module's stored scripts into the hosting page during Page_Init. RenderScript loads all
 * scripts of the module and drops empty, Disabled and External ones. It applies token and app-root
 * substitution when enabled and groups the rest into four buffers by placement. Head text goes
 * into the page header, Upper and Lower text at the start and end of the control with id "body",
 * and InPlace text into the module itself. ModuleActions adds an admin-level menu link to the
 * script editor.
 */
using System;
using System.Collections;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Tokens;

namespace Beltetor.Scriptagility
{

    #region "View"

    public class View : PortalModuleBase, IActionable
    {

        public ModuleActionCollection ModuleActions
        {
            get
            {
                ModuleActionCollection Actions = new ModuleActionCollection();

                string modulePath = this.ResolveUrl(ModulePath);
                // The editor reads moduleId and tabId from these query keys and checks admin
                // rights itself.
                string editUrl = modulePath + "ScriptEditor.aspx?moduleId=" + ModuleId.ToString() + "&tabId=" + TabId.ToString();
                // SecurityAccessLevel.Admin limits this action to administrators in the module
                // menu.
                Actions.Add(GetNextActionID(), "Script Editor", "AddContent.Action", "", "", editUrl, false, SecurityAccessLevel.Admin, true, false);

                return Actions;
            }
        }

        #region "Event Handlers"

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                RenderScript();
            }
            catch (Exception exc)
            {

                //Module failed to load
                DotNetNuke.Services.Exceptions.Exceptions.ProcessModuleLoadException(this, exc);

            }
        }

        #endregion

        #region "Private Methods"

        ///-----------------------------------------------------------------------------
        /// <summary>
        ///     Render script.
        /// </summary>
        ///-----------------------------------------------------------------------------
        private void RenderScript()
        {

            ArrayList scripts = ScriptInfo.GetScriptByModuleId(ModuleId);

            TokenReplace tr = new TokenReplace(Scope.Debug);
            tr.User = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo();
            DotNetNuke.Entities.Modules.ModuleController mc = new DotNetNuke.Entities.Modules.ModuleController();
            tr.ModuleInfo = mc.GetModule(ModuleId, TabId);
            tr.ModuleId = ModuleId;
            tr.PortalSettings = base.PortalSettings;

            StringBuilder headSb = new StringBuilder();
            StringBuilder upperSb = new StringBuilder();
            StringBuilder inplaceSb = new StringBuilder();
            StringBuilder lowerSb = new StringBuilder();

            foreach (ScriptInfo script in scripts)
            {
                if (script.Script.Length == 0) continue;

                // Disabled scripts are never emitted, and External ones are left to the
                // ScriptInclude handler, so neither appears inline.
                if (script.Placement == ScriptInfo.EPlacement.External || script.Placement == ScriptInfo.EPlacement.Disabled) continue;

                // Marks each block in the page source; module 42 and script "analytics" give
                // <!--Scriptagility42analytics--> on its own line.
                var separator = "\n<!--Scriptagility" + ModuleId.ToString() + script.ScriptName + "-->\n";

                var renderedScript = script.Script;
                if (script.EnableTokenReplace)
                {
                    renderedScript = tr.ReplaceEnvironmentTokens(script.Script);
                    // Here the app-root token is replaced only when token replacement is on,
                    // unlike ScriptInclude, which always replaces it.
                    renderedScript = renderedScript.Replace("{{SYS:AppRoot}}", Request.ApplicationPath);
                }

                // Within each bucket, scripts keep the order the provider returned; a placement
                // value outside the named cases matches nothing and is dropped.
                switch (script.Placement)
                {
                    case ScriptInfo.EPlacement.Head:
                        headSb.AppendLine(separator);
                        headSb.AppendLine(renderedScript);
                        break;
                    case ScriptInfo.EPlacement.Upper:
                        upperSb.AppendLine(separator);
                        upperSb.AppendLine(renderedScript);
                        break;
                    case ScriptInfo.EPlacement.InPlace:
                        inplaceSb.AppendLine(separator);
                        inplaceSb.AppendLine(renderedScript);
                        break;
                    case ScriptInfo.EPlacement.Lower:
                        lowerSb.AppendLine(separator);
                        lowerSb.AppendLine(renderedScript);
                        break;
                }

            }

            string head = headSb.ToString();
            if (head.Length > 0)
            {
                Literal headLiteral = new Literal();
                headLiteral.Text = head;
                Page.Header.Controls.Add(headLiteral);
            }

            string upper = upperSb.ToString();
            if (upper.Length > 0)
            {
                // Upper and Lower need a control with id "body"; when FindControl finds none,
                // those scripts are not emitted and no error is raised.
                Control body = Page.FindControl("body");
                if (body != null)
                {
                    Literal upperLiteral = new Literal();
                    upperLiteral.Text = upper;
                    // Inserting at index 0 puts Upper scripts before any existing body content,
                    // while Lower scripts are appended after it.
                    body.Controls.AddAt(0, upperLiteral);
                }
            }

            string inplace = inplaceSb.ToString();
            if (inplace.Length > 0)
            {
                Literal inplaceLiteral = new Literal();
                inplaceLiteral.Text = inplace;
                // InPlace text is added to this module's own control collection, so it appears
                // where the module renders.
                Controls.Add(inplaceLiteral);
            }

            string lower = lowerSb.ToString();
            if (lower.Length > 0)
            {
                Control body = Page.FindControl("body");
                if (body != null)
                {
                    Literal lowerLiteral = new Literal();
                    lowerLiteral.Text = lower;
                    body.Controls.Add(lowerLiteral);
                }
            }

        }

        #endregion

    }

    #endregion

}
