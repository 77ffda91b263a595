/*
 * Defines the data-access contract for scripts and holds one shared implementation. That
 * implementation is built once by reflection from the DotNetNuke "data" provider configuration
 * when the class is first used. Callers reach it only through Instance(), and each abstract method
 * maps to one script operation.
 */
using System.Data;
using DotNetNuke;

namespace Beltetor.Scriptagility
{

    public abstract class DataProvider
    {

        #region "Private Members"

        private static DataProvider objProvider = null;

        #endregion

        #region "Constructors"

        static DataProvider()
        {
            CreateProvider();
        }

        #endregion

        #region "Public Shared Methods"

        private static void CreateProvider()
        {
            // The object built here is cast to DataProvider, so the configured class must derive
            // from it.
            objProvider = (DataProvider)DotNetNuke.Framework.Reflection.CreateObject("data", "Beltetor.Scriptagility", "");
        }

        public static DataProvider Instance()
        {
            return objProvider;
        }

        #endregion

        #region "Abstract Methods"

        public abstract int SaveScript(int scriptId, int moduleId, string scriptName, int placement, string script, bool enableTokenReplace, string contentType, int scriptOrder);
        public abstract IDataReader GetScriptByModuleId(int moduleId);
        public abstract IDataReader GetExternalScriptByModuleId(int moduleId);
        public abstract IDataReader GetScriptById(int scriptId);
        public abstract IDataReader GetExternalScriptByName(int moduleId, string name);

        public abstract void DeleteScript(int scriptId);

        #endregion

    }

}
