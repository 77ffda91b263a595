/*
 * Serves stored scripts as a standalone HTTP response instead of inline page content.
 * ProcessRequest calls RenderScript, which loads either one named script or every external script
 * of the module given in the query string. It applies token and app-root substitution and may
 * change the content type. The text is then minified unless debug=1 and written with an explicit
 * Content-Length. Because the handler is not reusable, each request gets fresh fields for the
 * lazily read query values and the chosen content type.
 */
using System;
using System.Web;

using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Common.Utilities;
using System.Text;
using DotNetNuke.Services.Tokens;

namespace Beltetor.Scriptagility
{
    public class ScriptInclude : IHttpHandler
    {

        private int m_ModuleId = 0;
        private int m_TabId = 0;
        private string m_ScriptName = string.Empty;
        private bool m_Debug = false;

        /// <summary>
        /// Default content type, replaced by a script's own ContentType when that is not empty; it
        /// must be read only after RenderScript has run.
        /// </summary>
        private string m_ContentType = "text/plain";

        private int ModuleId
        {
            get
            {
                if (m_ModuleId == 0)
                {
                    var qsVal = HttpContext.Current.Request.QueryString["moduleId"];
                    if (qsVal != null) Int32.TryParse(qsVal, out m_ModuleId);
                }
                return m_ModuleId;
            }
        }

        private int TabId
        {
            get
            {
                if (m_TabId == 0)
                {
                    var qsVal = HttpContext.Current.Request.QueryString["tabId"];
                    if (qsVal != null) Int32.TryParse(qsVal, out m_TabId);
                }
                return m_TabId;
            }
        }

        private string ScriptName
        {
            get
            {
                if (m_ScriptName == string.Empty)
                {
                    var qsVal = HttpContext.Current.Request.QueryString["scriptName"];
                    if (qsVal != null) m_ScriptName = qsVal;
                }
                return m_ScriptName;
            }
        }

        private bool Debug
        {
            get
            {
                // Only the exact value "1" turns debug on; "true" or "01" leave minification
                // active.
                if (!m_Debug)
                {
                    var qsVal = HttpContext.Current.Request.QueryString["debug"];
                    if ((qsVal != null) && qsVal.Equals("1")) m_Debug = true;
                }
                return m_Debug;
            }
        }

        public void ProcessRequest(HttpContext context)
        {

            //call to create the actual scripts
            var renderedScripts = RenderScript();
            if (!Debug)
            {
                var minifier = new JsMin();
                renderedScripts = minifier.Minify(renderedScripts);
            }
            context.Response.ContentType = m_ContentType;
            // Length is counted in bytes of the response encoding, not in characters: with UTF-8,
            // "é" is one character but two bytes.
            context.Response.AppendHeader("Content-Length", context.Response.ContentEncoding.GetByteCount(renderedScripts).ToString());
            context.Response.Write(renderedScripts);
            context.Response.Flush();
            context.Response.Close();
        }


        private string RenderScript()
        {
            // The replacer is given the current user, module and portal so environment tokens
            // resolve against this request.
            var tr = new TokenReplace(Scope.Debug);
            tr.User = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo();
            var mc = new DotNetNuke.Entities.Modules.ModuleController();
            tr.ModuleInfo = mc.GetModule(this.ModuleId, this.TabId);
            tr.ModuleId = this.ModuleId;
            tr.PortalSettings = DotNetNuke.Entities.Portals.PortalController.GetCurrentPortalSettings();


            StringBuilder sb = new StringBuilder();

            if (ScriptName.Length != 0)
            {
                // A named lookup yields null when no row matches, which produces an empty body
                // with the default content type.
                ScriptInfo info = ScriptInfo.GetExternalScriptByName(ModuleId, ScriptName);
                if (info != null)
                {
                    if (info.Script.Length == 0) return sb.ToString();

                    var renderedScript = info.Script;
                    if (info.EnableTokenReplace)
                    {
                        renderedScript = tr.ReplaceEnvironmentTokens(renderedScript);
                    }
                    // The app-root token is replaced whether or not token replacement is enabled;
                    // with the site at "/portal", "{{SYS:AppRoot}}/js/a.js" becomes
                    // "/portal/js/a.js".
                    renderedScript = renderedScript.Replace("{{SYS:AppRoot}}", HttpContext.Current.Request.ApplicationPath);
                    sb.AppendLine(renderedScript);

                    if (info.ContentType.Length != 0) m_ContentType = info.ContentType;
                }
            }
            else
            {
                var scripts = ScriptInfo.GetExternalScriptByModuleId(ModuleId);

                foreach (ScriptInfo script in scripts)
                {
                    if (script.Script.Length == 0) continue;

                    var renderedScript = script.Script;
                    if (script.EnableTokenReplace)
                    {
                        renderedScript = tr.ReplaceEnvironmentTokens(renderedScript);
                    }
                    renderedScript = renderedScript.Replace("{{SYS:AppRoot}}", HttpContext.Current.Request.ApplicationPath);
                    sb.AppendLine(renderedScript);

                    // When several scripts set a content type, the last one in the list wins and
                    // applies to the whole combined response.
                    if (script.ContentType.Length != 0) m_ContentType = script.ContentType;
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// False makes ASP.NET create a fresh handler per request, which the cached per-request
        /// fields depend on.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
