/*
 * Wraps ADO.NET calls for MySQL: callers pass a connection string, SQL text or a procedure name,
 * and parameters, and get back a count, a scalar, a DataTable or one mapped object. Each call that
 * reaches the server opens its own connection in a using block through PrepareCommand, which by
 * default puts "@" before names lacking it. The batch inserts turn objects into a DataTable by
 * reflection, then the table into one multi-row INSERT sent through ExecuteNonQuery.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using MySql.Data.MySqlClient;

namespace SimpleConsoleApp.Data
{
    /// <summary>
    /// Runs text commands and stored procedures on a MySQL-family server.
    /// </summary>
    public static class MySqlHelper
    {
        private const string ParameterPrefix = "@";

        #region parameters

        public static MySqlParameter PrepareParameter(string name, object value)
        {
            return new MySqlParameter(name, value);
        }

        /// <summary>
        /// Names and values pair by index; values must hold at least as many items as names, and
        /// extra values are ignored.
        /// </summary>
        public static MySqlParameter[] PrepareParameters(string[] names, object[] values)
        {
            MySqlParameter[] parameters = new MySqlParameter[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                parameters[i] = PrepareParameter(names[i], values[i]);
            }
            return parameters;
        }

        //open the connection and make the command, with the prefix before names that lack it when asked
        private static MySqlCommand PrepareCommand(MySqlConnection conn, string cmdText, CommandType cmdType, MySqlParameter[] parameters, bool addPrefix)
        {
            // The connection is opened here but closed by the caller's using block, so the command
            // works only inside that block.
            conn.Open();
            MySqlCommand cmd = new MySqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            foreach (MySqlParameter parameter in parameters)
            {
                if (addPrefix && !parameter.ParameterName.StartsWith(ParameterPrefix))
                {
                    // The rename changes the caller's parameter object itself; the StartsWith
                    // check keeps a reused "v_Id" from becoming "@@v_Id".
                    parameter.ParameterName = ParameterPrefix + parameter.ParameterName;
                }
                cmd.Parameters.Add(parameter);
            }
            return cmd;
        }

        #endregion

        #region execute

        public static int ExecuteNonQuery(string connString, string cmdText, CommandType cmdType, params MySqlParameter[] parameters)
        {
            // The params form passes true for the prefix; a call with no parameters passes an
            // empty array.
            return ExecuteNonQuery(connString, cmdText, cmdType, parameters, true);
        }

        public static int ExecuteNonQuery(string connString, string cmdText, CommandType cmdType, MySqlParameter[] parameters, bool addPrefix)
        {
            using (MySqlConnection conn = new MySqlConnection(connString))
            {
                return PrepareCommand(conn, cmdText, cmdType, parameters, addPrefix).ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string connString, string cmdText, CommandType cmdType, MySqlParameter[] parameters, bool addPrefix)
        {
            using (MySqlConnection conn = new MySqlConnection(connString))
            {
                // Returns the first column of the first row; the connection closes when the using
                // block ends.
                return PrepareCommand(conn, cmdText, cmdType, parameters, addPrefix).ExecuteScalar();
            }
        }

        #endregion

        #region query

        /// <summary>
        /// The first row, its columns set onto the properties of the same name; null when there is no row.
        /// </summary>
        public static T QueryForObject<T>(string cmdText, CommandType cmdType, string connString, string paramName, object paramValue) where T : class, new()
        {
            using (MySqlConnection conn = new MySqlConnection(connString))
            using (MySqlDataReader reader = PrepareCommand(conn, cmdText, cmdType, new MySqlParameter[] { PrepareParameter(paramName, paramValue) }, true).ExecuteReader())
            {
                if (!reader.Read())
                {
                    return null;
                }

                T result = new T();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Matching is by exact column name against public properties; a column with no
                    // such property, or a NULL value, is skipped, so that property keeps its
                    // default.
                    PropertyInfo property = typeof(T).GetProperty(reader.GetName(i));
                    if (null != property && !reader.IsDBNull(i))
                    {
                        // The column's runtime type must fit the property, e.g. an INT column into
                        // an int property, or SetValue throws.
                        property.SetValue(result, reader.GetValue(i));
                    }
                }
                return result;
            }
        }

        public static DataTable QueryForDataTable(string cmdText, CommandType cmdType, string connString)
        {
            using (MySqlConnection conn = new MySqlConnection(connString))
            {
                DataTable dt = new DataTable();
                // Fill runs on the connection PrepareCommand already opened, and the using block
                // closes it after the table is filled.
                new MySqlDataAdapter(PrepareCommand(conn, cmdText, cmdType, new MySqlParameter[0], true)).Fill(dt);
                return dt;
            }
        }

        #endregion

        #region batch insert

        /// <summary>
        /// Inserts the items, each column's value taken from the property of the same name.
        /// </summary>
        public static int BatchInsert<T>(string tableName, string[] columns, List<T> list, string connString)
        {
            DataTable dt = new DataTable();
            PropertyInfo[] properties = new PropertyInfo[columns.Length];
            for (int j = 0; j < columns.Length; j++)
            {
                dt.Columns.Add(columns[j], typeof(object));
                // Every column must name a public property of T, since GetValue is called on each
                // entry; an empty list gives no rows, so the other overload returns 0.
                properties[j] = typeof(T).GetProperty(columns[j]);
            }
            foreach (T item in list)
            {
                DataRow row = dt.Rows.Add();
                for (int j = 0; j < columns.Length; j++)
                {
                    row[j] = properties[j].GetValue(item);
                }
            }
            return BatchInsert(tableName, columns, dt, connString);
        }

        /// <summary>
        /// Inserts all rows in one INSERT, their values bound as they are.
        /// </summary>
        public static int BatchInsert(string tableName, string[] columns, DataTable dt, string connString)
        {
            // no rows, nothing to insert
            if (0 == dt.Rows.Count)
            {
                return 0;
            }
            // Table and column names go into the text as given; only values become parameters.
            StringBuilder sql = new StringBuilder(string.Format("INSERT INTO {0} ({1}) VALUES ", tableName, string.Join(",", columns)));
            List<MySqlParameter> parameters = new List<MySqlParameter>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sql.Append(0 == i ? "(" : ",(");
                for (int j = 0; j < columns.Length; j++)
                {
                    // Each cell gets its own name, e.g. row 2, column 1 gives "@p2_1", so 10000
                    // rows of 3 columns bind 30000 parameters; the leading "@" means the prefix
                    // step leaves them as they are.
                    string name = string.Format("@p{0}_{1}", i, j);
                    sql.Append(0 == j ? name : "," + name);
                    // Values are read by column name, so dt must contain every listed column.
                    parameters.Add(PrepareParameter(name, dt.Rows[i][columns[j]]));
                }
                sql.Append(")");
            }
            return ExecuteNonQuery(connString, sql.ToString(), CommandType.Text, parameters.ToArray());
        }

        #endregion
    }
}
