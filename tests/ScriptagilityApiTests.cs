/*
 * Calls the ScriptagilityApi JSON-RPC handler as an administrator or as an anonymous visitor and
 * checks the answers against the stored scripts. The admin adds, saves, lists and deletes scripts;
 * the visitor gets a permission error.
 */
using System.IO;
using Beltetor.Scriptagility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ScriptagilityApiTests
    {
        /// <summary>
        /// Builds a request with id 7 and a single parameter, runs it through a fresh handler and
        /// parses the JSON written. Flush sends the buffered response to the writer before it is
        /// read.
        /// </summary>
        private static JObject Call(bool admin, string method, object param)
        {
            var writer = new StringWriter();
            string body = new JObject { ["id"] = 7, ["method"] = method, ["params"] = new JArray(JToken.FromObject(param)) }.ToString();
            var context = Web.Request("ScriptagilityApi.ashx", "", writer, admin, body);
            new ScriptagilityApi().ProcessRequest(context);
            context.Response.Flush();
            return JObject.Parse(writer.ToString());
        }

        [Fact]
        public void Admin_AddsListsSavesAndDeletesScripts()
        {
            var info = new ScriptInfoJSON { ModuleId = 601, ScriptName = "a", PlacementInt = 3, Script = "x()" };
            int id = (int)Call(true, "addScript", info)["result"];
            // The result is the new script's id, which must name a stored row.
            Assert.NotEqual(0, id);
            Assert.Equal(id, ScriptInfo.GetScriptById(id).ScriptId);

            info.ScriptId = id;
            info.Script = "y()";
            Assert.True((bool)Call(true, "saveScript", info)["result"]);
            JToken listed = Call(true, "getScript", 601)["result"];
            // The saved text shows in the module's listing.
            Assert.Equal("y()", (string)listed.Last["Script"]);

            Call(true, "deleteScript", id);
            Assert.Null(ScriptInfo.GetScriptById(id));
        }

        [Fact]
        public void AnonymousVisitor_GetsThePermissionError()
        {
            JObject response = Call(false, "getScript", 601);
            Assert.Equal(7, (int)response["id"]);
            // The failure comes back as an error object, with the request id echoed and no result
            // member.
            Assert.Equal("This API requires Administrator Permission", (string)response["error"]["message"]);
            Assert.Null(response["result"]);
        }
    }
}
