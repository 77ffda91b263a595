// Stand-in for DNN's DotNetNuke.Common helpers: NavigateURL, Null and CBO (data reader rows to objects).
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Web;

namespace DotNetNuke.Common
{
    public class Globals
    {
        // The host's tab page.
        public static string NavigateURL(int TabID)
        {
            return HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/Default.aspx?tabid=" + TabID;
        }
    }
}

namespace DotNetNuke.Common.Utilities
{
    public class Null
    {
        // The null value (-1, "", DateTime.MinValue or null) stands for the database's null.
        public static object GetNull(object Field, object DBNull)
        {
            if (Field == null || Field.Equals(-1) || Field.Equals("") || Field.Equals(DateTime.MinValue)) return DBNull;
            return Field;
        }
    }

    public class CBO
    {
        public static ArrayList FillCollection(IDataReader dr, Type objType)
        {
            var list = new ArrayList();
            using (dr)
            {
                while (dr.Read()) list.Add(CreateObject(dr, objType));
            }
            return list;
        }

        public static object FillObject(IDataReader dr, Type objType)
        {
            using (dr)
            {
                return dr.Read() ? CreateObject(dr, objType) : null;
            }
        }

        // Each column goes to the writable property of its name; DBNull leaves the property as it is.
        private static object CreateObject(IDataReader dr, Type objType)
        {
            object obj = Activator.CreateInstance(objType);
            for (int i = 0; i < dr.FieldCount; i++)
            {
                PropertyInfo property = objType.GetProperty(dr.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                object value = dr.GetValue(i);
                if (property == null || !property.CanWrite || value == DBNull.Value) continue;
                Type type = property.PropertyType;
                property.SetValue(obj, type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(value)) : Convert.ChangeType(value, type));
            }
            return obj;
        }
    }
}
