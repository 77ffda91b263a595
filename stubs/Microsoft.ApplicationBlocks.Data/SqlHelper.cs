// Stand-in for Microsoft.ApplicationBlocks.Data's SqlHelper on MariaDB (the stand-in for SQL Server):
// calls the stored procedure through MySqlConnector, each value as a parameter.
using System;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Microsoft.ApplicationBlocks.Data
{
    public sealed class SqlHelper
    {
        public static object ExecuteScalar(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlCommand command = CreateCommand(connectionString, spName, parameterValues))
            using (command.Connection)
            {
                return command.ExecuteScalar();
            }
        }

        public static IDataReader ExecuteReader(string connectionString, string spName, params object[] parameterValues)
        {
            return CreateCommand(connectionString, spName, parameterValues).ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlCommand command = CreateCommand(connectionString, spName, parameterValues))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        private static MySqlCommand CreateCommand(string connectionString, string spName, object[] parameterValues)
        {
            var connection = new MySqlConnection(connectionString);
            connection.Open();
            var command = new MySqlCommand("CALL " + spName + "(" + string.Join(",", parameterValues.Select((v, i) => "@p" + i)) + ")", connection);
            for (int i = 0; i < parameterValues.Length; i++) command.Parameters.AddWithValue("@p" + i, parameterValues[i] ?? DBNull.Value);
            return command;
        }
    }
}
