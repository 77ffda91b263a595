// The example host: what DNN does for this module, and no more. Module 1 on tab 1; per request the
// portal settings and the signed-in user (the sign-in stand-in: cookie user=admin) in HttpContext.Items;
// the tab's page; DNN's export and import of a module.
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Beltetor.Scriptagility;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace Example
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            new ModuleController().AddModule(new ModuleInfo { ModuleID = 1, TabID = 1, ModuleTitle = "Site Scripts" });
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            Context.Items["PortalSettings"] = new PortalSettings { PortalName = "Example Portal", AdministratorRoleName = "Administrators" };
            HttpCookie user = Request.Cookies["user"];
            if (user != null && user.Value == "admin")
            {
                Context.Items["UserInfo"] = new UserInfo { UserID = 1, Username = "admin", DisplayName = "Administrator", Roles = new[] { "Administrators" } };
            }
        }

        public static bool IsAdmin()
        {
            UserInfo user = UserController.GetCurrentUserInfo();
            return user.IsSuperUser || user.IsInRole(PortalController.GetCurrentPortalSettings().AdministratorRoleName);
        }
    }

    // Tab 1: loads the module's view control in its init, as DNN's skin does, and shows admins its actions.
    public class TabPage : Page
    {
        protected PlaceHolder pane;
        protected PlaceHolder actions;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var module = (PortalModuleBase)LoadControl("~/DesktopModules/Scriptagility/View.ascx");
            module.ModuleConfiguration = new ModuleController().GetModule(1, 1);
            pane.Controls.Add(module);
            if (!Global.IsAdmin()) return;
            foreach (ModuleAction action in ((IActionable)module).ModuleActions)
            {
                actions.Controls.Add(new HyperLink { Text = action.Title, NavigateUrl = action.Url });
            }
        }
    }

    // DNN's Export Content and Import Content, for admins: GET answers the module's export, POST imports the XML posted.
    public class Portable : IHttpHandler
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            if (!Global.IsAdmin())
            {
                context.Response.StatusCode = 403;
                return;
            }
            int moduleId = int.Parse(context.Request.QueryString["moduleId"]);
            IPortable controller = new ScriptagilityController();
            if (context.Request.HttpMethod == "POST")
            {
                string content = new StreamReader(context.Request.InputStream).ReadToEnd();
                controller.ImportModule(moduleId, content, "01.00.00", UserController.GetCurrentUserInfo().UserID);
                return;
            }
            context.Response.ContentType = "text/xml";
            context.Response.Write(controller.ExportModule(moduleId));
        }
    }
}
