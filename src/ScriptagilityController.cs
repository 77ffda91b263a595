/*
 * Implements DotNetNuke module export and import by serializing a module's scripts to XML and
 * back. Export writes the module's ScriptInfo records under an ArrayOfScriptInfo root. Import
 * reads that XML, saves each item as a new script of the target module, then deletes the scripts
 * the module had before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Beltetor.Scriptagility
{

    public class ScriptagilityController : DotNetNuke.Entities.Modules.IPortable
    {

        string DotNetNuke.Entities.Modules.IPortable.ExportModule(int ModuleID)
        {

            ArrayList scripts = ScriptInfo.GetScriptByModuleId(ModuleID);
            // The ArrayList is copied into a typed list because the XmlSerializer is built for
            // List<ScriptInfo>.
            List<ScriptInfo> scriptsList = new List<ScriptInfo>();

            foreach (ScriptInfo script in scripts)
            {
                scriptsList.Add(script);
            }

            XmlSerializer ser = new XmlSerializer(typeof(List<ScriptInfo>), new Type[] { typeof(ScriptInfo) });
            StringWriter sw = new StringWriter();

            ser.Serialize(sw, scriptsList);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sw.GetStringBuilder().ToString());
            XmlNode node = xmlDoc.SelectSingleNode("ArrayOfScriptInfo");
            // The namespace declarations added by XmlSerializer are removed, and only the root's
            // OuterXml is returned, so the result carries no XML declaration.
            node.Attributes.Remove(node.Attributes["xmlns:xsd"]);
            node.Attributes.Remove(node.Attributes["xmlns:xsi"]);

            return node.OuterXml;

        }

        void DotNetNuke.Entities.Modules.IPortable.ImportModule(int ModuleID, string Content, string Version, int UserID)
        {

            StringReader sr = new StringReader(Content);

            XmlSerializer ser = new XmlSerializer(typeof(List<ScriptInfo>), new Type[] { typeof(ScriptInfo) });
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            List<ScriptInfo> scriptsList = (List<ScriptInfo>)ser.Deserialize(XmlReader.Create(sr, settings));

            if (scriptsList != null)
            {


                // Existing scripts are listed before any save, so the deletion pass removes only
                // the old records and keeps the imported ones. If a save throws, the old scripts
                // remain.
                ArrayList currentScripts = ScriptInfo.GetScriptByModuleId(ModuleID);
                foreach (ScriptInfo item in scriptsList)
                {
                    // Zeroing the id makes each imported item save as a new record owned by this
                    // module.
                    item.ScriptId = 0;
                    item.ModuleId = ModuleID;
                    item.SaveScript();
                }

                foreach (ScriptInfo script in currentScripts)
                {
                    ScriptInfo.DeleteScript(script.ScriptId);
                }

            }

        }

        public static string GetSqlSafeText(string sText)
        {
            // Doubles single quotes, e.g. O'Brien becomes O''Brien.
            sText = sText.Replace("'", "''");
            return sText;
        }

        public static void LogDebug(string msg)
        {
            System.Web.HttpContext.Current.Trace.Write("SCRIPTAGILITY", msg);
        }

    }

}
