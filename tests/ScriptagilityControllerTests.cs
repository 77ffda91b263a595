/*
 * Exports one module's scripts as XML through IPortable and imports them into a second module. It
 * checks that names, text, placement, token flag and content type carry over and that the source
 * module is untouched. It also checks that failed imports throw and leave the target module as it
 * was.
 */
using System.Linq;
using Beltetor.Scriptagility;
using DotNetNuke.Entities.Modules;
using Xunit;

namespace Tests
{
    public class ScriptagilityControllerTests
    {
        [Fact]
        public void ExportedScripts_ImportIntoAnotherModule()
        {
            Web.DeleteScripts(701);
            Web.DeleteScripts(702);
            new ScriptInfo { ModuleId = 701, ScriptName = "a", Placement = ScriptInfo.EPlacement.Head, Script = "<b>a</b>", ScriptOrder = 1 }.SaveScript();
            new ScriptInfo { ModuleId = 701, ScriptName = "b", Placement = ScriptInfo.EPlacement.External, Script = "b()", EnableTokenReplace = true, ContentType = "text/css", ScriptOrder = 2 }.SaveScript();
            // Module 702 starts with a script of its own. After the import its list holds only a
            // and b, so importing replaces what was there.
            new ScriptInfo { ModuleId = 702, ScriptName = "replaced", Script = "old()" }.SaveScript();

            IPortable controller = new ScriptagilityController();
            string xml = controller.ExportModule(701);
            Assert.StartsWith("<ArrayOfScriptInfo>", xml);
            controller.ImportModule(702, xml, "01.00.00", 1);

            var imported = ScriptInfo.GetScriptByModuleId(702).Cast<ScriptInfo>().ToList();
            Assert.Equal(new[] { "a", "b" }, imported.Select(s => s.ScriptName));
            // Markup inside a script survives the XML round trip as text.
            Assert.Equal("<b>a</b>", imported[0].Script);
            Assert.Equal(ScriptInfo.EPlacement.External, imported[1].Placement);
            Assert.True(imported[1].EnableTokenReplace);
            Assert.Equal("text/css", imported[1].ContentType);
            // Exporting leaves the source module's two scripts in place.
            Assert.Equal(2, ScriptInfo.GetScriptByModuleId(701).Count);

            // A failed import is reported, and the module keeps its scripts.
            Assert.ThrowsAny<System.Exception>(() => controller.ImportModule(702, "not xml", "01.00.00", 1));
            // This XML parses but holds a 300-character script name, which the import is expected
            // to reject.
            string longName = "<ArrayOfScriptInfo><ScriptInfo><ScriptName>" + new string('x', 300) + "</ScriptName></ScriptInfo></ArrayOfScriptInfo>";
            Assert.ThrowsAny<System.Exception>(() => controller.ImportModule(702, longName, "01.00.00", 1));
            // After both failed imports, 702 still holds the two scripts from the successful
            // import.
            Assert.Equal(2, ScriptInfo.GetScriptByModuleId(702).Count);
        }
    }
}
