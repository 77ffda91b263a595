/*
 * Exposes script management as the JSON-RPC methods getScript, saveScript, deleteScript and
 * addScript. Each method first checks that the caller is a superuser or portal administrator. It
 * then converts between ScriptInfoJSON, which carries flags as 1 or 0, and ScriptInfo before
 * calling ScriptInfo's data methods.
 */
using Jayrock.JsonRpc;
using Jayrock.JsonRpc.Web;
using System.Collections;

namespace Beltetor.Scriptagility
{
    public class ScriptInfoJSON
    {
        public int ScriptId;
        public string ScriptName;
        public int PlacementInt;
        public int Enabled;
        public string Script;
        /// <summary>
        /// 1 means enabled; when read back, any other value, such as 2, counts as disabled.
        /// </summary>
        public int EnableTokenReplace;
        public int ModuleId;
        public int ScriptOrder;
        public string ContentType;

        public ScriptInfoJSON()
        {
            ScriptName = "";
            Script = "";
            ContentType = "";
        }
    }

    public class ScriptagilityApi : JsonRpcHandler
    {
        [JsonRpcMethod("getScript")]
        public ArrayList GetScripts(int moduleId)
        {
            VerifyAdmin();

            var scripts = ScriptInfo.GetScriptByModuleId(moduleId);

            var returnList = new ArrayList();
            foreach (ScriptInfo script in scripts)
            {
                var item = new ScriptInfoJSON();
                item.ScriptId = script.ScriptId;
                item.ScriptName = script.ScriptName;
                item.PlacementInt = script.PlacementInt;
                item.Script = script.Script;
                item.EnableTokenReplace = script.EnableTokenReplace ? 1 : 0;
                item.ModuleId = script.ModuleId;
                item.ScriptOrder = script.ScriptOrder;
                item.ContentType = script.ContentType;
                returnList.Add(item);
            }

            return returnList;
        }

        [JsonRpcMethod("saveScript")]
        public bool SaveScript(ScriptInfoJSON info)
        {
            VerifyAdmin();

            // The stored record is loaded first, then every editable field is overwritten from the
            // request, including ModuleId, so the request alone decides the saved values.
            var script = ScriptInfo.GetScriptById(info.ScriptId);
            script.ScriptId = info.ScriptId;
            script.ScriptName = info.ScriptName;
            script.PlacementInt = info.PlacementInt;
            script.Script = info.Script;
            script.EnableTokenReplace = info.EnableTokenReplace == 1;
            script.ModuleId = info.ModuleId;
            script.ScriptOrder = info.ScriptOrder;
            script.ContentType = info.ContentType;

            script.SaveScript();

            // The method returns true whenever it returns; a failure in the save surfaces as an
            // exception rather than as false.
            return true;
        }

        [JsonRpcMethod("deleteScript")]
        public void DeleteScript(int scriptId)
        {
            VerifyAdmin();
            ScriptInfo.DeleteScript(scriptId);

        }

        [JsonRpcMethod("addScript")]
        public int AddScript(ScriptInfoJSON info)
        {
            VerifyAdmin();

            ScriptInfo script = new ScriptInfo();
            script.ScriptName = info.ScriptName;
            script.PlacementInt = info.PlacementInt;
            script.Script = info.Script;
            script.EnableTokenReplace = info.EnableTokenReplace == 1;
            script.ModuleId = info.ModuleId;
            script.ScriptOrder = info.ScriptOrder;
            script.ContentType = info.ContentType;

            // ScriptId is left at 0, and the key returned by the save becomes the new record's id,
            // which is returned to the caller.
            script.ScriptId = script.SaveScript();

            return script.ScriptId;
        }

        private void VerifyAdmin()
        {
            var ps = DotNetNuke.Entities.Portals.PortalController.GetCurrentPortalSettings();
            var ui = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo();
            // Throwing aborts the RPC call with this message before the calling method touches any
            // data.
            if (!ui.IsSuperUser && !ui.IsInRole(ps.AdministratorRoleName))
                throw new JsonRpcException("This API requires Administrator Permission");
        }
    }
}
