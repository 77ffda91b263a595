/*
 * Holds one stored script record and wraps the data provider calls that read, save and delete such
 * records. DotNetNuke's CBO maps provider readers onto these properties by matching result columns
 * to property names, so the loaders return populated objects or lists. Placement decides where a
 * script is emitted. It is exposed both as an enum and as an int for callers that work with
 * integers, such as the JSON API.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using DotNetNuke.Common.Utilities;

namespace Beltetor.Scriptagility
{
    [Serializable]
    public class ScriptInfo
    {

        #region "Private Members"

        private int m_ScriptId;
        private int m_ModuleId;
        private string m_ScriptName;
        /// <summary>
        /// Both Placement and PlacementInt read and write this one field.
        /// </summary>
        private EPlacement m_Placement;
        private string m_Script;
        private bool m_EnableTokenReplace;
        private string m_ContentType;
        private int m_ScriptOrder;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Strings start empty rather than null, so a newly built object passes the Length checks
        /// used when rendering.
        /// </summary>
        public ScriptInfo()
        {
            m_ScriptName = "";
            m_Script = "";
            m_ContentType = "";
        }

        #endregion

        #region "Public Methods"
        ///-----------------------------------------------------------------------------
        /// <summary>
        ///    Common routine to save Script.
        /// </summary>
        /// <returns>A integer key Script record.</returns>
        ///-----------------------------------------------------------------------------
        public int SaveScript()
        {
            // Placement is passed as its int value, and the provider returns the record's key.
            // Callers that pass ScriptId 0, such as AddScript and ImportModule, take that return
            // value as the new id.
            return DataProvider.Instance().SaveScript(
                                                    this.ScriptId,
                                                    this.ModuleId,
                                                    this.ScriptName,
                                                    (int)this.Placement,
                                                    this.Script,
                                                    this.EnableTokenReplace,
                                                    this.ContentType,
                                                    this.ScriptOrder);
        }

        public static ArrayList GetScriptByModuleId(int moduleId)
        {
            // CBO consumes the provider's reader and returns an empty list when the module has no
            // scripts.
            return CBO.FillCollection(DataProvider.Instance().GetScriptByModuleId(moduleId), typeof(ScriptInfo));
        }

        public static ArrayList GetExternalScriptByModuleId(int moduleId)
        {
            return CBO.FillCollection(DataProvider.Instance().GetExternalScriptByModuleId(moduleId), typeof(ScriptInfo));
        }

        public static ScriptInfo GetExternalScriptByName(int moduleId, string name)
        {
            // Yields null when no row matches, which ScriptInclude checks for before using the
            // result.
            return (ScriptInfo)CBO.FillObject(DataProvider.Instance().GetExternalScriptByName(moduleId, name), typeof(ScriptInfo));
        }

        public static ScriptInfo GetScriptById(int scriptId)
        {
            return (ScriptInfo)CBO.FillObject(DataProvider.Instance().GetScriptById(scriptId), typeof(ScriptInfo));
        }

        public static void DeleteScript(int scriptId)
        {
            DataProvider.Instance().DeleteScript(scriptId);
        }

        #endregion

        #region "Public Properties"

        public int ScriptId
        {
            get
            {
                return m_ScriptId;
            }
            set
            {
                m_ScriptId = value;
            }
        }

        public int ModuleId
        {
            get
            {
                return m_ModuleId;
            }
            set
            {
                m_ModuleId = value;
            }
        }

        public string ScriptName
        {
            get
            {
                return m_ScriptName;
            }
            set
            {
                m_ScriptName = value;
            }
        }

        public EPlacement Placement
        {
            get
            {
                return m_Placement;
            }
            set
            {
                m_Placement = value;
            }
        }

        public int PlacementInt
        {
            get
            {
                return (int)m_Placement;
            }
            set
            {
                // The cast is not range-checked: setting 9 stores EPlacement 9, which matches no
                // named value and is ignored by View's placement switch.
                m_Placement = (EPlacement)value;
            }
        }

        public string Script
        {
            get
            {
                return m_Script;
            }
            set
            {
                m_Script = value;
            }
        }

        public bool EnableTokenReplace
        {
            get
            {
                return m_EnableTokenReplace;
            }
            set
            {
                m_EnableTokenReplace = value;
            }
        }

        public string ContentType
        {
            get
            {
                return m_ContentType;
            }
            set
            {
                m_ContentType = value;
            }
        }

        public int ScriptOrder
        {
            get
            {
                return m_ScriptOrder;
            }
            set
            {
                m_ScriptOrder = value;
            }
        }

        #endregion


        #region "Public Enums"

        /// <summary>
        /// Values are stored as integers, so renumbering a member changes the meaning of saved
        /// rows. View skips Disabled and External; External scripts are left to the ScriptInclude
        /// handler, which loads them through the external queries.
        /// </summary>
        public enum EPlacement
        {
            Disabled = 0,
            Head = 1,
            Upper = 2,
            InPlace = 3,
            Lower = 4,
            External = 5
        }

        #endregion


    }

}
