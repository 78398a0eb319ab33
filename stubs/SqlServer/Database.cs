// Part of the SQL Server stand-in (see Program.cs): the tables and table types read from a
// schema file, their rows kept in memory, and the few statements the 1095-B data operations
// send, executed on those rows.
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServer;

public record Column(string Name, string Type, int Length, bool Nullable, bool PrimaryKey);

/// <summary>
/// A failure the client gets as an ERROR token, with SQL Server's error number.
/// </summary>
public class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

/// <summary>
/// A table-valued parameter: its type's name and its rows.
/// </summary>
public record TableValue(string TypeName, List<object[]> Rows);

public record ResultSet(List<Column> Columns, List<object[]> Rows);

public class Database
{
    private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    private readonly Dictionary<string, List<Column>> _types = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, List<Column>> _tableColumns = new(StringComparer.OrdinalIgnoreCase);
    private Dictionary<string, List<object[]>> _rows = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Taken by a connection for every request, so that requests run one at a time.
    /// </summary>
    public object Sync { get; } = new();

    public static Database FromSchema(string sql)
    {
        var database = new Database();
        foreach (Match m in Regex.Matches(sql, @"CREATE\s+(TABLE|TYPE)\s+(\S+?)\s+(?:AS\s+TABLE\s*)?\((.*?)\)\s*;", Options))
        {
            var columns = SplitTopLevel(m.Groups[3].Value).Select(ParseColumn).ToList();
            var name = ObjectName(m.Groups[2].Value);
            if (m.Groups[1].Value.Equals("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                database._types[name] = columns;
            }
            else
            {
                database._tableColumns[name] = columns;
                database._rows[name] = new List<object[]>();
            }
        }
        return database;
    }

    public List<Column> TypeColumns(string name) =>
        _types.TryGetValue(ObjectName(name), out var columns) ? columns : throw new SqlError(2715, $"Cannot find data type {name}.");

    /// <summary>
    /// A copy of every table's rows, for a transaction to go back to.
    /// </summary>
    public Dictionary<string, List<object[]>> Snapshot() =>
        _rows.ToDictionary(t => t.Key, t => t.Value.Select(r => (object[])r.Clone()).ToList(), StringComparer.OrdinalIgnoreCase);

    public void Restore(Dictionary<string, List<object[]>> snapshot) => _rows = snapshot;

    /// <summary>
    /// Runs one statement. Returns its result set (null for none) and the number of rows it
    /// touched.
    /// </summary>
    public (ResultSet Result, long Count) Execute(string sql, Dictionary<string, object> parameters)
    {
        var text = Regex.Replace(sql, @"\s+", " ").Trim();
        const string Table = @"\[?(?<s>[^\]\.\s]+)\]?\.\[?(?<t>[^\]\s]+)\]?";
        const string Join = @"FROM " + Table + @" a INNER JOIN @(?<p>\w+) b ON a\.\[?(?<ac>\w+)\]? = b\.\[?(?<bc>\w+)\]?";
        Match m;
        if ((m = Regex.Match(text, @"^SELECT c\.name AS ColumnName FROM sys\.table_types tt .*WHERE tt\.name=@(?<t>\w+) AND s\.name=@(?<s>\w+)", Options)).Success)
        {
            var typeName = $"{Parameter(parameters, m.Groups["s"].Value)}.{Parameter(parameters, m.Groups["t"].Value)}";
            var rows = _types.TryGetValue(typeName, out var columns) ? columns.Select(c => new object[] { c.Name }).ToList() : new List<object[]>();
            return (new ResultSet(new List<Column> { new("ColumnName", "nvarchar", 128, false, false) }, rows), rows.Count);
        }
        if ((m = Regex.Match(text, @"^SELECT a\.\* " + Join + "$", Options)).Success)
        {
            var matched = Matching(m, parameters);
            return (new ResultSet(_tableColumns[TableName(m)], matched), matched.Count);
        }
        if ((m = Regex.Match(text, @"^INSERT INTO " + Table + @" SELECT \* FROM @(?<p>\w+)$", Options)).Success)
        {
            return (null, Insert(TableName(m), (TableValue)Parameter(parameters, m.Groups["p"].Value)));
        }
        if ((m = Regex.Match(text, @"^UPDATE a SET (?<sets>.+?) " + Join + "$", Options)).Success)
        {
            var columns = _tableColumns[TableName(m)];
            var source = (TableValue)Parameter(parameters, m.Groups["p"].Value);
            var sourceColumns = TypeColumns(source.TypeName);
            var sets = m.Groups["sets"].Value.Split(',').Select(s => Regex.Match(s.Trim(), @"^a\.\[?(\w+)\]? = b\.\[?(\w+)\]?$")).ToList();
            if (sets.Any(s => !s.Success))
            {
                throw NotSupported(sql);
            }
            var pairs = sets.Select(s => (Target: IndexOf(columns, s.Groups[1].Value), Source: IndexOf(sourceColumns, s.Groups[2].Value))).ToList();
            // If the parameter holds two rows with the same key, KeyIndex keeps the later one, and
            // every matched table row takes that row's values; SQL Server leaves the choice among
            // several matching source rows undefined.
            var bySource = KeyIndex(m, source);
            long count = 0;
            foreach (var row in Matching(m, parameters))
            {
                var sourceRow = bySource[row[IndexOf(columns, m.Groups["ac"].Value)]];
                var values = pairs.Select(p => Convert(columns[p.Target], sourceRow[p.Source])).ToList();
                for (var i = 0; i < pairs.Count; i++)
                {
                    row[pairs[i].Target] = values[i];
                }
                count++;
            }
            return (null, count);
        }
        if ((m = Regex.Match(text, @"^DELETE a " + Join + "$", Options)).Success)
        {
            var matched = Matching(m, parameters).ToHashSet();
            return (null, _rows[TableName(m)].RemoveAll(matched.Contains));
        }
        // Only the statement shapes matched above run; any other text, even valid T-SQL, fails
        // here with error 40000, where SQL Server would run it.
        throw NotSupported(sql);
    }

    private long Insert(string table, TableValue source)
    {
        var columns = _tableColumns[table];
        if (TypeColumns(source.TypeName).Count != columns.Count)
        {
            throw new SqlError(213, "Column name or number of supplied values does not match table definition.");
        }
        var rows = source.Rows.Select(r => columns.Select((c, i) => Convert(c, r[i])).ToArray()).ToList();
        var key = columns.FindIndex(c => c.PrimaryKey);
        if (key >= 0)
        {
            var keys = _rows[table].Select(r => r[key]).ToHashSet();
            var duplicate = rows.FirstOrDefault(r => !keys.Add(r[key]));
            if (duplicate != null)
            {
                throw new SqlError(2627, $"Violation of PRIMARY KEY constraint 'PK_{table}'. Cannot insert duplicate key in object '{table}'. The duplicate key value is ({duplicate[key]}).");
            }
        }
        _rows[table].AddRange(rows);
        return rows.Count;
    }

    /// <summary>
    /// The table's rows whose join column equals the join column of a row of the parameter.
    /// </summary>
    private List<object[]> Matching(Match m, Dictionary<string, object> parameters)
    {
        var table = TableName(m);
        var source = (TableValue)Parameter(parameters, m.Groups["p"].Value);
        var keys = KeyIndex(m, source);
        var column = IndexOf(_tableColumns[table], m.Groups["ac"].Value);
        return _rows[table].Where(r => r[column] != null && keys.ContainsKey(r[column])).ToList();
    }

    private Dictionary<object, object[]> KeyIndex(Match m, TableValue source)
    {
        var tableColumn = _tableColumns[TableName(m)][IndexOf(_tableColumns[TableName(m)], m.Groups["ac"].Value)];
        var column = IndexOf(TypeColumns(source.TypeName), m.Groups["bc"].Value);
        var index = new Dictionary<object, object[]>();
        foreach (var row in source.Rows.Where(r => r[column] != null))
        {
            index[Convert(tableColumn, row[column])] = row;
        }
        return index;
    }

    private string TableName(Match m)
    {
        var name = $"{m.Groups["s"].Value}.{m.Groups["t"].Value}";
        return _tableColumns.ContainsKey(name) ? name : throw new SqlError(208, $"Invalid object name '{name}'.");
    }

    private static object Parameter(Dictionary<string, object> parameters, string name) =>
        parameters.TryGetValue(name, out var value) ? value : throw new SqlError(137, $"Must declare the scalar variable \"@{name}\".");

    private static int IndexOf(List<Column> columns, string name)
    {
        var index = columns.FindIndex(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        return index >= 0 ? index : throw new SqlError(207, $"Invalid column name '{name}'.");
    }

    private static SqlError NotSupported(string sql) => new(40000, $"This statement is not supported by the SQL Server stand-in: {sql}");

    /// <summary>
    /// A value as the column stores it.
    /// </summary>
    private static object Convert(Column column, object value)
    {
        if (value == null)
        {
            return column.Nullable ? null : throw new SqlError(515, $"Cannot insert the value NULL into column '{column.Name}'; column does not allow nulls.");
        }
        // Only these column types are known; any other type, such as decimal or varchar, fails
        // with error 40000 here, while SQL Server stores it.
        switch (column.Type)
        {
            case "bigint": return System.Convert.ToInt64(value);
            case "int": return System.Convert.ToInt32(value);
            case "bit": return System.Convert.ToBoolean(value);
            case "date": return System.Convert.ToDateTime(value).Date;
            case "datetime": return System.Convert.ToDateTime(value);
            case "nvarchar":
                var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                // A column declared as nvarchar with no length gets Length 0 from ParseColumn, so
                // any non-empty text fails here, whereas SQL Server treats that declaration as
                // nvarchar(1).
                return column.Length < 0 || text.Length <= column.Length ? text
                    : throw new SqlError(2628, $"String or binary data would be truncated in column '{column.Name}'.");
            default: throw new SqlError(40000, $"Column type {column.Type} is not supported by the SQL Server stand-in.");
        }
    }

    private static string ObjectName(string name) =>
        string.Join(".", name.Split('.').Select(part => part.Trim('[', ']', ' ')));

    private static IEnumerable<string> SplitTopLevel(string body)
    {
        var depth = 0;
        var start = 0;
        for (var i = 0; i < body.Length; i++)
        {
            depth += body[i] == '(' ? 1 : body[i] == ')' ? -1 : 0;
            if (body[i] == ',' && depth == 0)
            {
                yield return body[start..i];
                start = i + 1;
            }
        }
        yield return body[start..];
    }

    private static Column ParseColumn(string definition)
    {
        var m = Regex.Match(definition.Trim(), @"^\[?([^\]\s]+)\]?\s+(\w+)(?:\s*\(\s*(\w+)\s*\))?(.*)$", Options);
        var length = !m.Groups[3].Success ? 0 : m.Groups[3].Value.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(m.Groups[3].Value);
        var rest = m.Groups[4].Value.ToUpperInvariant();
        return new Column(m.Groups[1].Value, m.Groups[2].Value.ToLowerInvariant(), length, !rest.Contains("NOT NULL"), rest.Contains("PRIMARY KEY"));
    }
}
