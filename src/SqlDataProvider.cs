/*
 * Implements the data contract with SQL Server stored procedures through SqlHelper. The
 * constructor reads DotNetNuke's default "data" provider settings for the connection string,
 * object qualifier and database owner. Each method builds a procedure name from owner, qualifier
 * and a fixed base name, then passes its arguments as procedure parameters.
 */
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using System.Configuration;
using DotNetNuke;

namespace Beltetor.Scriptagility
{

    public class SqlDataProvider : DataProvider
    {

        #region "Private Members"

        private const string ProviderType = "data";

        private string _connectionString;
        private string _providerPath;
        private string _objectQualifier;
        private string _databaseOwner;
        /// <summary>
        /// Loaded at field initialization, before the constructor body reads the default provider
        /// from it.
        /// </summary>
        private DotNetNuke.Framework.Providers.ProviderConfiguration _providerConfiguration = DotNetNuke.Framework.Providers.ProviderConfiguration.GetProviderConfiguration(ProviderType);

        #endregion

        #region "Constructors"

        public SqlDataProvider()
        {

            DotNetNuke.Framework.Providers.Provider objProvider = (DotNetNuke.Framework.Providers.Provider)_providerConfiguration.Providers[_providerConfiguration.DefaultProvider];
            // An app setting named by connectionStringName takes precedence; the provider's
            // connectionString attribute is the fallback.
            if (objProvider.Attributes["connectionStringName"] != "" && System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]] != "")
            {
                _connectionString = System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]];
            }
            else
            {
                _connectionString = objProvider.Attributes["connectionString"];
            }

            _providerPath = objProvider.Attributes["providerPath"];
            _objectQualifier = objProvider.Attributes["objectQualifier"];

            // Qualifier and owner get their separators appended when missing, so "dnn" and "dbo"
            // yield "dbo.dnn_Beltetor_Scriptagility_SaveScript"; empty values leave the plain
            // procedure name.
            if (_objectQualifier != "" && _objectQualifier.EndsWith("_") == false)
            {
                _objectQualifier += "_";
            }

            _databaseOwner = objProvider.Attributes["databaseOwner"];

            if (_databaseOwner != "" && _databaseOwner.EndsWith(".") == false)
            {
                _databaseOwner += ".";
            }

        }

        #endregion

        #region "Properties"

        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        public string ProviderPath
        {
            get
            {
                return _providerPath;
            }
        }

        public string ObjectQualifier
        {
            get
            {
                return _objectQualifier;
            }
        }

        public string DatabaseOwner
        {
            get
            {
                return _databaseOwner;
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Returns DBNull.Value when the field equals DotNetNuke's null marker for its type,
        /// otherwise the field itself.
        /// </summary>
        private object GetNull(object Field)
        {
            return DotNetNuke.Common.Utilities.Null.GetNull(Field, DBNull.Value);
        }

        #endregion




        #region "Methods"

        public override int SaveScript(int scriptId, int moduleId, string scriptName, int placement, string script, bool enableTokenReplace, string contentType, int scriptOrder)
        {
            // SqlHelper assigns these values to the procedure's parameters by position, so this
            // argument order must follow the procedure's parameter list. The first column of the
            // first row is converted through its text form to the int key returned to
            // ScriptInfo.SaveScript.
            return int.Parse(SqlHelper.ExecuteScalar(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_SaveScript", scriptId, moduleId, scriptName, placement, script, enableTokenReplace, contentType, scriptOrder).ToString());
        }

        public override IDataReader GetScriptByModuleId(int moduleId)
        {
            // The reader is returned open; CBO in ScriptInfo reads it to fill the objects.
            return SqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_GetScriptByModuleId", moduleId);
        }

        public override IDataReader GetExternalScriptByModuleId(int moduleId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_GetExternalScriptByModuleId", moduleId);
        }

        public override IDataReader GetScriptById(int scriptId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_GetScriptById", scriptId);
        }

        public override IDataReader GetExternalScriptByName(int moduleId, string name)
        {
            return SqlHelper.ExecuteReader(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_GetExternalScriptByName", moduleId, name);
        }

        public override void DeleteScript(int scriptId)
        {
            // Nothing is returned; the affected row count from ExecuteNonQuery is discarded.
            SqlHelper.ExecuteNonQuery(ConnectionString, DatabaseOwner + ObjectQualifier + "Beltetor_Scriptagility_DeleteScript", scriptId);
        }

        #endregion

    }

}
