/*
 * Fakes an ASP.NET request for tests without a web server. The worker request carries an optional
 * UTF-8 body, and Request wraps it in an HttpContext with portal settings, adds an administrator
 * user when asked, and makes that context current. The static constructor runs before any request
 * is built.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Hosting;
using Beltetor.Scriptagility;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace Tests
{
    // A request as the example host serves it: portal settings, and an administrator when signed in.
    internal class Web : SimpleWorkerRequest
    {
        /// <summary>
        /// Holds the body bytes; it is empty for a GET, and its length sets both the verb and
        /// Content-Length.
        /// </summary>
        private readonly byte[] _body;

        static Web()
        {
            // The data provider reads its settings from app.config before ASP.NET's hosting is set up.
            RuntimeHelpers.RunClassConstructor(typeof(DataProvider).TypeHandle);
            // Marks the test output directory as the application root "/", so requests can be
            // built outside a real host.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", "/");
        }

        private Web(string page, string query, TextWriter output, string body) : base(page, query, output)
        {
            _body = Encoding.UTF8.GetBytes(body ?? "");
        }

        /// <summary>
        /// A non-empty body makes a POST: body "a=1" gives 3 bytes, so POST with Content-Length 3.
        /// </summary>
        public override string GetHttpVerbName() { return _body.Length > 0 ? "POST" : "GET"; }
        public override byte[] GetPreloadedEntityBody() { return _body; }
        public override string GetKnownRequestHeader(int index) { return index == HeaderContentLength ? _body.Length.ToString() : null; }

        // Starts a test's module with no scripts.
        public static void DeleteScripts(int moduleId)
        {
            foreach (ScriptInfo old in ScriptInfo.GetScriptByModuleId(moduleId)) ScriptInfo.DeleteScript(old.ScriptId);
        }

        public static HttpContext Request(string page, string query, StringWriter output, bool admin = false, string body = null)
        {
            var context = new HttpContext(new Web(page, query, output, body));
            context.Items["PortalSettings"] = new PortalSettings { PortalName = "P", AdministratorRoleName = "Administrators" };
            if (admin) context.Items["UserInfo"] = new UserInfo { UserID = 1, Username = "admin", Roles = new[] { "Administrators" } };
            // Each call replaces the previous current context.
            HttpContext.Current = context;
            return context;
        }
    }
}
