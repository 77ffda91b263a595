/*
 * Walks ScriptInfo's data calls through one module's whole life: two inserts, listing,
 * external-only lookups, reading back, an update and a delete.
 */
using Beltetor.Scriptagility;
using Xunit;

namespace Tests
{
    public class ScriptInfoTests
    {
        [Fact]
        public void Scripts_AreSavedListedFoundUpdatedAndDeleted()
        {
            const int moduleId = 301;
            // Clears the module's rows so that counts and order depend only on this test.
            Web.DeleteScripts(moduleId);

            var external = new ScriptInfo { ModuleId = moduleId, ScriptName = "ext", Placement = ScriptInfo.EPlacement.External, Script = "e()", ContentType = "text/css", ScriptOrder = 2 };
            var head = new ScriptInfo { ModuleId = moduleId, ScriptName = "head", Placement = ScriptInfo.EPlacement.Head, Script = "h()", EnableTokenReplace = true, ScriptOrder = 1 };
            int externalId = external.SaveScript();
            int headId = head.SaveScript();
            // SaveScript on a new object returns the new row's id, which differs for each row.
            Assert.NotEqual(0, externalId);
            Assert.NotEqual(externalId, headId);

            var list = ScriptInfo.GetScriptByModuleId(moduleId);
            // The module list is ordered by ScriptOrder, not by insertion. head (order 1) was
            // saved after ext (order 2) yet comes first.
            Assert.Equal(new[] { "head", "ext" }, new[] { ((ScriptInfo)list[0]).ScriptName, ((ScriptInfo)list[1]).ScriptName });
            Assert.Single(ScriptInfo.GetExternalScriptByModuleId(moduleId));
            Assert.Equal(externalId, ScriptInfo.GetExternalScriptByName(moduleId, "ext").ScriptId);
            // Lookup by name finds only External scripts; the Head script's name gives null.
            Assert.Null(ScriptInfo.GetExternalScriptByName(moduleId, "head"));

            ScriptInfo loaded = ScriptInfo.GetScriptById(headId);
            Assert.True(loaded.EnableTokenReplace);
            Assert.Equal(ScriptInfo.EPlacement.Head, loaded.Placement);
            loaded.Script = "changed()";
            // Saving a loaded script updates its row and returns the same id instead of adding a
            // row.
            Assert.Equal(headId, loaded.SaveScript());
            Assert.Equal("changed()", ScriptInfo.GetScriptById(headId).Script);

            ScriptInfo.DeleteScript(headId);
            Assert.Null(ScriptInfo.GetScriptById(headId));
            // After the delete, only the external script remains.
            Assert.Single(ScriptInfo.GetScriptByModuleId(moduleId));
        }
    }
}
