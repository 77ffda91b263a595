// Stand-in for DNN's DotNetNuke.Entities: modules as the host registers them, the module base control,
// its actions, and the portal settings and user that the host puts into HttpContext.Items per request.
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;

namespace DotNetNuke.Entities.Modules
{
    public class ModuleInfo
    {
        public int ModuleID { get; set; }
        public int TabID { get; set; }
        public string ModuleTitle { get; set; }
    }

    public class ModuleController
    {
        /// <summary>
        /// In this stub, modules live only in this static dictionary, keyed "moduleId/tabId", for
        /// the life of the app domain; DNN's ModuleController reads them from the database.
        /// </summary>
        private static readonly Dictionary<string, ModuleInfo> Modules = new Dictionary<string, ModuleInfo>();

        public int AddModule(ModuleInfo objModule)
        {
            lock (Modules) Modules[objModule.ModuleID + "/" + objModule.TabID] = objModule;
            return objModule.ModuleID;
        }

        public ModuleInfo GetModule(int ModuleId, int TabId)
        {
            ModuleInfo module;
            lock (Modules) return Modules.TryGetValue(ModuleId + "/" + TabId, out module) ? module : null;
        }
    }

    public interface IActionable
    {
        ModuleActionCollection ModuleActions { get; }
    }

    public interface IPortable
    {
        string ExportModule(int ModuleID);
        void ImportModule(int ModuleID, string Content, string Version, int UserID);
    }

    // The host sets ModuleConfiguration before the control joins the page.
    public class PortalModuleBase : UserControl
    {
        private int _nextActionId;

        public ModuleInfo ModuleConfiguration { get; set; }
        public int ModuleId { get { return ModuleConfiguration.ModuleID; } }
        public int TabId { get { return ModuleConfiguration.TabID; } }
        public string ModulePath { get { return AppRelativeTemplateSourceDirectory; } }
        public PortalSettings PortalSettings { get { return PortalController.GetCurrentPortalSettings(); } }

        public int GetNextActionID()
        {
            return ++_nextActionId;
        }
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleAction
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }

    public class ModuleActionCollection : List<ModuleAction>
    {
        /// <summary>
        /// Only Title and Url are kept in this stub. DNN's collection also stores the other
        /// arguments, such as the ID, command name, icon, access level, visibility and new-window
        /// flag.
        /// </summary>
        public ModuleAction Add(int ID, string Title, string CmdName, string CmdArg, string Icon, string Url, bool UseActionEvent, SecurityAccessLevel Secure, bool Visible, bool NewWindow)
        {
            var action = new ModuleAction { Title = Title, Url = Url };
            Add(action);
            return action;
        }
    }
}

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        public string PortalName { get; set; }
        public string AdministratorRoleName { get; set; }
    }

    public class PortalController
    {
        public static PortalSettings GetCurrentPortalSettings()
        {
            return (PortalSettings)HttpContext.Current.Items["PortalSettings"];
        }
    }
}

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public int UserID { get; set; } = -1;
        public string Username { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public bool IsSuperUser { get; set; }
        public string[] Roles { get; set; } = new string[0];

        public bool IsInRole(string role)
        {
            return Roles.Contains(role);
        }
    }

    public class UserController
    {
        // No user in HttpContext.Items is an anonymous visitor.
        public static UserInfo GetCurrentUserInfo()
        {
            return HttpContext.Current.Items["UserInfo"] as UserInfo ?? new UserInfo();
        }
    }
}

namespace DotNetNuke.Entities.Tabs
{
    // Only here because src/ names this namespace in a using; nothing calls it.
    public class TabInfo
    {
        public int TabID { get; set; }
    }
}
