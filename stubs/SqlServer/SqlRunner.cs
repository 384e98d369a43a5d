// Part of the SQL Server stand-in: splits a T-SQL batch into its statements with ScriptDom and runs
// each on SQLite, translating only what the site's SQL and schema use.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace CourseRegistration.Stubs.SqlServer
{
    public enum ColumnType { Int, BigInt, Bit, DateTime, Float, NVarChar }

    public class ResultSet
    {
        public List<string> Names = new List<string>();
        public List<ColumnType> Types = new List<ColumnType>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>
    /// What one statement gave: a result set, or the count of rows it changed.
    /// </summary>
    public class StatementResult
    {
        public ResultSet Results;
        public long RowCount;
    }

    public class SqlException : Exception
    {
        public SqlException(string message) : base(message) { }
    }

    public class SqlRunner
    {
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly SqliteConnection connection;

        public SqlRunner(string databasePath)
        {
            connection = new SqliteConnection("Data Source=" + databasePath + ";Default Timeout=30");
            connection.Open();
        }

        /// <summary>
        /// Runs every statement of the batch in order. Variables are the batch's parameters; a SET
        /// of one changes the value that the later statements read.
        /// </summary>
        public List<StatementResult> Execute(string batch, Dictionary<string, object> variables)
        {
            TSqlParser parser = new TSql160Parser(true);
            IList<ParseError> errors;
            TSqlScript script = (TSqlScript)parser.Parse(new StringReader(batch), out errors);
            if (errors.Count > 0)
            {
                throw new SqlException(string.Format("Incorrect syntax near line {0}: {1}", errors[0].Line, errors[0].Message));
            }

            List<StatementResult> results = new List<StatementResult>();
            foreach (TSqlBatch tsqlBatch in script.Batches)
            {
                foreach (TSqlStatement statement in tsqlBatch.Statements)
                {
                    string text = batch.Substring(statement.StartOffset, statement.FragmentLength);
                    SetVariableStatement set = statement as SetVariableStatement;
                    if (set != null)
                    {
                        string expression = batch.Substring(set.Expression.StartOffset, set.Expression.FragmentLength);
                        ResultSet value = Run("SELECT " + expression, variables).Results;
                        variables[set.Variable.Name.ToLowerInvariant()] = value.Rows.Count > 0 ? value.Rows[0][0] : null;
                        results.Add(new StatementResult { RowCount = -1 });
                    }
                    else
                    {
                        results.Add(Run(text, variables));
                    }
                }
            }
            return results;
        }

        private StatementResult Run(string statement, Dictionary<string, object> variables)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = Translate(statement);
                foreach (Match match in Regex.Matches(command.CommandText, @"@\w+"))
                {
                    string name = match.Value.ToLowerInvariant();
                    if (!command.Parameters.Contains(match.Value))
                    {
                        if (!variables.ContainsKey(name))
                        {
                            throw new SqlException("Must declare the scalar variable \"" + match.Value + "\".");
                        }
                        command.Parameters.AddWithValue(match.Value, ToSqlite(variables[name]));
                    }
                }

                try
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            reader.Close();
                            return new StatementResult { RowCount = reader.RecordsAffected };
                        }
                        ResultSet resultSet = new ResultSet();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            resultSet.Names.Add(reader.GetName(i));
                        }
                        while (reader.Read())
                        {
                            if (resultSet.Rows.Count == 0)
                            {
                                ReadTypes(reader, resultSet);
                            }
                            object[] row = new object[reader.FieldCount];
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            }
                            resultSet.Rows.Add(row);
                        }
                        if (resultSet.Rows.Count == 0)
                        {
                            ReadTypes(reader, resultSet);
                        }
                        return new StatementResult { Results = resultSet, RowCount = resultSet.Rows.Count };
                    }
                }
                catch (SqliteException ex)
                {
                    throw new SqlException(ex.Message);
                }
            }
        }

        /// <summary>
        /// A table column keeps the type its schema declares; an expression is typed by its value.
        /// </summary>
        private static void ReadTypes(SqliteDataReader reader, ResultSet resultSet)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name;
                try
                {
                    name = reader.GetDataTypeName(i).ToLowerInvariant();
                }
                catch (InvalidOperationException)
                {
                    name = "nvarchar";
                }
                ColumnType type = ColumnType.NVarChar;
                // Any type name not matched exactly here, decimal for one, is sent as NVarChar
                // text. A column rewritten by Translate reads as "integer" and so goes out as
                // bigint, where SQL Server would send int.
                if (name == "int") type = ColumnType.Int;
                else if (name == "integer" || name == "bigint") type = ColumnType.BigInt;
                else if (name == "bit") type = ColumnType.Bit;
                else if (name == "datetime") type = ColumnType.DateTime;
                else if (name == "real" || name == "float") type = ColumnType.Float;
                resultSet.Types.Add(type);
            }
        }

        /// <summary>
        /// T-SQL to SQLite: SCOPE_IDENTITY() and the schema's identity columns.
        /// </summary>
        public static string Translate(string statement)
        {
            // Only these two rewrites are made; any other T-SQL that SQLite does not accept fails
            // as a SqlException instead of running as it would on SQL Server.
            statement = Regex.Replace(statement, @"SCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            // For example, "Id int IDENTITY(100,5) NOT NULL PRIMARY KEY" becomes "Id INTEGER
            // PRIMARY KEY AUTOINCREMENT". The seed and step are dropped, so the column still
            // numbers from 1 in steps of 1.
            statement = Regex.Replace(statement, @"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+(NOT\s+NULL\s+)?PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            return statement;
        }

        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1L : 0L;
            // DateTime values are stored as text with whole milliseconds and compare as strings in
            // SQLite, unlike SQL Server's datetime type.
            if (value is DateTime) return ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
