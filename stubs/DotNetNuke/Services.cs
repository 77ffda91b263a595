// Stand-in for DNN's DotNetNuke.Services (token replace, module load errors) and DotNetNuke.Security.
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel
    {
        Admin = 3
    }
}

namespace DotNetNuke.Services.Tokens
{
    public enum Scope
    {
        Debug = 4
    }

    // Replaces [Module:Prop], [Portal:Prop] and [User:Prop] with the property of the object it was given;
    // other tokens stay as they are.
    public class TokenReplace
    {
        /// <summary>
        /// This stub ignores the access level; DNN's TokenReplace uses it to limit which tokens are
        /// replaced.
        /// </summary>
        public TokenReplace(Scope AccessLevel)
        {
        }

        public UserInfo User { get; set; }
        public ModuleInfo ModuleInfo { get; set; }
        public int ModuleId { get; set; }
        public PortalSettings PortalSettings { get; set; }

        public string ReplaceEnvironmentTokens(string strSourceText)
        {
            return Regex.Replace(strSourceText, @"\[(\w+):(\w+)\]", match =>
            {
                object source = null;
                switch (match.Groups[1].Value.ToLowerInvariant())
                {
                    case "module": source = ModuleInfo; break;
                    case "portal": source = PortalSettings; break;
                    case "user": source = User; break;
                }
                var property = source == null ? null : source.GetType().GetProperty(match.Groups[2].Value,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                return property == null ? match.Value : Convert.ToString(property.GetValue(source));
            });
        }
    }
}

namespace DotNetNuke.Services.Exceptions
{
    public class Exceptions
    {
        // Shows the error in place of the module.
        public static void ProcessModuleLoadException(Control ctrl, Exception exc)
        {
            // This stub only shows the message; DNN's version also logs the exception.
            ctrl.Controls.Add(new LiteralControl("<div class=\"error\">Error: " + HttpUtility.HtmlEncode(exc.Message) + "</div>"));
        }
    }
}
