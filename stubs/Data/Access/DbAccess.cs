// Stand-in of the PriveBex platform's data access on SQL Server: runs the statements on PostgreSQL
// through Npgsql, after rewriting the T-SQL forms that the extensions send.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Npgsql;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Access
{
    public class DbAccess : IDatabase
    {
        private const string Literal = @"'(?:[^']|'')*'";
        private static readonly Regex Nolock = new Regex(@"\s*WITH\s*\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex Execute = new Regex(@"^\s*EXECUTE\s+([\w.]+)\s+((?:" + Literal + @"\s*,\s*)*" + Literal + @")\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Declare = new Regex(@"\s*DECLARE\s+@(\w+)\s+\w+(?:\s*\(\s*\d+\s*\))?\s*=\s*((?:" + Literal + @"|[^'])+?)(?=\s+(?:DECLARE|SELECT)\b)", RegexOptions.IgnoreCase);
        private static readonly Regex Variable = new Regex(@"@(\w+)");

        private readonly string connectionString;

        /// <summary>
        /// databaseType is never read: the stub always connects to PostgreSQL, where the platform's
        /// access speaks SQL Server.
        /// </summary>
        public DbAccess(DatabaseType databaseType, string server, string database, string user, string password)
        {
            connectionString = new NpgsqlConnectionStringBuilder { Host = server, Database = database, Username = user, Password = password }.ConnectionString;
        }

        public List<Dictionary<string, object>> ExecuteToDictionary(DbParameter[] parameters, ref DbParameter[] outParameters, string sql, ref string error)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            try
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
                using (NpgsqlCommand command = new NpgsqlCommand(ToPostgreSql(sql), connection))
                {
                    foreach (DbParameter parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                    connection.Open();
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            for (int i = 0; i < reader.FieldCount; i++)
                                row[reader.GetName(i)] = reader.GetValue(i);
                            rows.Add(row);
                        }
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                error = ex.Message;
                rows.Clear();
            }
            return rows;
        }

        public IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(string sql, ref string error)
        {
            DbParameter[] outParameters = new DbParameter[] { };
            return ExecuteToDictionary(new DbParameter[] { }, ref outParameters, sql, ref error);
        }

        // WITH (NOLOCK) hints go, EXECUTE proc 'a','b' becomes SELECT * FROM proc('a','b') when it is the whole
        // statement (SQL Server lets no clause follow it),
        // and DECLARE @v TYPE(n)= value is dropped, each @v standing in for its value.
        private static string ToPostgreSql(string sql)
        {
            sql = Execute.Replace(Nolock.Replace(sql, string.Empty), "SELECT * FROM $1($2)");
            Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // "DECLARE @v VARCHAR(10)= 'x' SELECT a FROM t WHERE b = @v" becomes "SELECT a FROM t
            // WHERE b = 'x'"; a DECLARE followed by neither DECLARE nor SELECT stays.
            sql = Declare.Replace(sql, m =>
            {
                variables[m.Groups[1].Value] = m.Groups[2].Value;
                return string.Empty;
            });
            return Variable.Replace(sql, m => variables.TryGetValue(m.Groups[1].Value, out string value) ? value : m.Value);
        }
    }
}
