/*
 * Serves the script editor page. Only superusers or members of the portal's administrator role see
 * the main panel, a return link and the module title; everyone else sees only the warning panel.
 * Module and tab ids are read lazily from the query string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Tokens;

namespace Beltetor.Scriptagility
{
    public class ScriptEditor : System.Web.UI.Page
    {

        protected PlaceHolder phWarning;
        protected PlaceHolder phMain;
        protected HyperLink hypReturn;

        /// <summary>
        /// Zero doubles as "not yet read", so a missing or unparsable id is re-read from the query
        /// string on every access and stays 0.
        /// </summary>
        private int m_ModuleId = 0;
        private int m_TabId = 0;

        protected string AppPath { get { return System.Web.HttpRuntime.AppDomainAppVirtualPath; } }
        public int ModuleId
        {
            get
            {
                if (m_ModuleId == 0)
                {
                    HttpRequest request = HttpContext.Current.Request;
                    var qsVal = request.QueryString["moduleId"] != null ? request.QueryString["moduleId"] : "";
                    Int32.TryParse(qsVal, out m_ModuleId);
                }
                return m_ModuleId;
            }
        }

        public int TabId
        {
            get
            {
                if (m_TabId == 0)
                {
                    HttpRequest request = HttpContext.Current.Request;
                    // ASP.NET query string lookups ignore case, so this key matches the "tabId"
                    // that View puts in the editor link.
                    var qsVal = request.QueryString["TabId"] != null ? request.QueryString["TabId"] : "";
                    Int32.TryParse(qsVal, out m_TabId);
                }
                return m_TabId;
            }
        }

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {

            if (VerifyAdmin())
            {
                phMain.Visible = true;
                phWarning.Visible = false;

                // The return link points back to the page identified by TabId.
                var returnUrl = DotNetNuke.Common.Globals.NavigateURL(TabId);
                hypReturn.NavigateUrl = returnUrl;

                //Set Title
                ModuleController mc = new ModuleController();
                ModuleInfo module = mc.GetModule(ModuleId, TabId);
                // The title is set only when a module is found for this module and tab pair;
                // otherwise the page keeps its default title.
                if (module != null) this.Page.Header.Title = module.ModuleTitle;

                // Evaluates the page's data-binding expressions, which happens only on the admin
                // path.
                this.DataBind();
            }
            else
            {
                phMain.Visible = false;
                phWarning.Visible = true;
            }
        }

        private bool VerifyAdmin()
        {
            PortalSettings ps = DotNetNuke.Entities.Portals.PortalController.GetCurrentPortalSettings();
            DotNetNuke.Entities.Users.UserInfo ui = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo();
            // Superusers pass regardless of portal roles; everyone else needs the current portal's
            // administrator role.
            if (!ui.IsSuperUser && !ui.IsInRole(ps.AdministratorRoleName)) return false;
            return true;
        }

        #endregion



    }
}
