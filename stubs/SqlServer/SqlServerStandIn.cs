// Stand-in for SQL Server, which can't run on this machine: SQLite database files in one folder, one file per
// schema (FMK, ACC, GNR, INV, RPA, SLS) attached under the schema's name, and the T-SQL that the parts use and
// SQLite lacks rewritten before it runs; decimals read back as decimals. Not a SQL Server; only what the parts' SQL needs.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Dapper;
using Microsoft.Data.Sqlite;
using Torleza.Modules.Shared;

namespace Torleza.Stubs.SqlServer
{
    public class SqlServerStandIn : IDbConnectionFactory
    {
        public static readonly string[] Schemas = { "FMK", "ACC", "GNR", "INV", "RPA", "SLS" };
        private static readonly object Gate = new();
        private readonly string _folder;

        // SQL Server answers a DECIMAL column as decimal; SQLite answers 7 as an integer and 1.5 as a real, row by row.
        static SqlServerStandIn() => SqlMapper.AddTypeHandler( new DecimalHandler() );

        public SqlServerStandIn( string folder )
        {
            _folder = Path.GetFullPath( folder );
            lock ( Gate )
            {
                if ( File.Exists( Path.Combine( _folder, "main.db" ) ) ) return;
                Directory.CreateDirectory( _folder );
                using var connection = (StandInConnection)CreateConnection();
                connection.Open();
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "schema.sql" ) );
                command.ExecuteNonQuery();
            }
        }

        public IDbConnection CreateConnection() => new StandInConnection( _folder );
    }

    public class DecimalHandler : SqlMapper.TypeHandler<decimal>
    {
        public override decimal Parse( object value ) => Convert.ToDecimal( value );

        public override void SetValue( IDbDataParameter parameter, decimal value ) => parameter.Value = value;
    }

    public class StandInConnection : SqliteConnection
    {
        private readonly string _folder;

        public StandInConnection( string folder )
            : base( $"Data Source={Path.Combine( folder, "main.db" )};Pooling=False;Cache=Shared;Default Timeout=30" ) => _folder = folder;

        public override void Open()
        {
            base.Open();
            using var command = base.CreateCommand();
            command.CommandText = "PRAGMA read_uncommitted = 1;" + string.Concat( SqlServerStandIn.Schemas.Select( s =>
                $"ATTACH DATABASE '{Path.Combine( _folder, s + ".db" ).Replace( "'", "''" )}' AS {s};" ) );
            command.ExecuteNonQuery();
        }

        public override Task OpenAsync( CancellationToken cancellationToken )
        {
            Open();
            return Task.CompletedTask;
        }

        public override SqliteCommand CreateCommand() => new StandInCommand { Connection = this, CommandTimeout = DefaultTimeout, Transaction = Transaction };

        // Deferred, as SQL Server takes its locks as the statements run; reads see other connections' writes.
        protected override DbTransaction BeginDbTransaction( IsolationLevel isolationLevel ) => BeginTransaction( IsolationLevel.ReadUncommitted, deferred: true );
    }

    public class StandInCommand : SqliteCommand
    {
        // T-SQL → SQLite, applied in order to each command's text.
        private static readonly (Regex Pattern, MatchEvaluator Replace)[] Rules =
        {
            (new Regex( @"\bWITH\s*\(\s*(NOLOCK|UPDLOCK|ROWLOCK|HOLDLOCK|READPAST|XLOCK|TABLOCK)(\s*,\s*(NOLOCK|UPDLOCK|ROWLOCK|HOLDLOCK|READPAST|XLOCK|TABLOCK))*\s*\)", RegexOptions.IgnoreCase ), _ => "" ),
            (new Regex( @"\bISNULL\s*\(", RegexOptions.IgnoreCase ), _ => "IFNULL(" ),
            (new Regex( @"\bTOP\s*\(\s*100\s*\)\s*PERCENT\b", RegexOptions.IgnoreCase ), _ => "" ),
            (new Regex( @"\bOFFSET\s+(@\w+|\d+)\s+ROWS?\s+FETCH\s+(?:NEXT|FIRST)\s+(@\w+|\d+)\s+ROWS?\s+ONLY", RegexOptions.IgnoreCase ), m => $"LIMIT {m.Groups[2].Value} OFFSET {m.Groups[1].Value}" ),
            // CAST(… AS VARCHAR) + CAST(… AS VARCHAR) → ||
            (new Regex( @"(CAST\s*\([^()]*\bAS\s+N?VARCHAR(?:\s*\(\s*\d+\s*\))?\s*\))\s*\+\s*(?=CAST\s*\([^()]*\bAS\s+N?VARCHAR)", RegexOptions.IgnoreCase ), m => m.Groups[1].Value + " || " ),
            (new Regex( @"\bISNUMERIC\s*\(([^()]*)\)", RegexOptions.IgnoreCase ), m => $"({m.Groups[1].Value} GLOB '*[0-9]*' AND {m.Groups[1].Value} NOT GLOB '*[^0-9]*')" ),
            // JOIN a INNER JOIN b ON x ON y (deferred ON) → JOIN (a INNER JOIN b ON x) ON y
            (new Regex( @"\bJOIN\s+([\w.\[\]]+(?:\s+AS\s+\w+)?\s+INNER\s+JOIN\s+[\w.\[\]]+(?:\s+AS\s+\w+)?\s+ON\s+(?:(?!\b(?:JOIN|ON|WHERE)\b).)+?)\s+(?=ON\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline ), m => $"JOIN ({m.Groups[1].Value}) " ),
            (new Regex( @"(?<![\w\].])\[?\w+\]?\.(\[?\w+\]?)\.\*" ), m => m.Groups[1].Value + ".*" ),
            (new Regex( @"\bCONVERT\s*\(\s*n?varchar\s*\(\s*(?:\d+|max)\s*\)\s*,\s*([^()]+?)\s*\)", RegexOptions.IgnoreCase ), m => $"CAST({m.Groups[1].Value} AS TEXT)" ),
        };

        private static readonly Regex Top = new( @"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+|@\w+)\s*\)?", RegexOptions.IgnoreCase );
        private static readonly Regex OrderBy = new( @"(?<=\bORDER\s+BY\s+(?:[\w.\[\]]+(?:\s+(?:ASC|DESC))?\s*,\s*)*)(?<![\w.\[])\[?(\w+)\]?(?![\w.(\]])", RegexOptions.IgnoreCase );
        private static readonly Regex Select = new( @"\G(?<!\w)SELECT\b", RegexOptions.IgnoreCase );
        private static readonly Regex From = new( @"\G(?<!\w)FROM\b", RegexOptions.IgnoreCase );
        private static readonly Regex Parameter = new( @"(?<![@\w])@(\w+)" );
        private string? _rewritten;

        public static string Rewrite( string sql )
        {
            foreach ( var (pattern, replace) in Rules ) sql = pattern.Replace( sql, replace );
            // TOP n → LIMIT n at the end of the SELECT that holds it (its closing bracket, a ';' or the end).
            for ( var top = Top.Match( sql ); top.Success; top = Top.Match( sql ) )
            {
                int end = top.Index + top.Length, depth = 0;
                for ( var quoted = false; end < sql.Length; end++ )
                {
                    var c = sql[end];
                    if ( c == '\'' ) quoted = !quoted;
                    else if ( quoted ) continue;
                    else if ( c == '(' ) depth++;
                    else if ( c == ')' && depth-- == 0 || c == ';' && depth == 0 ) break;
                }
                sql = sql[..top.Index] + "SELECT" + top.Groups[1].Value + " " + sql[( top.Index + top.Length )..end] + " LIMIT " + top.Groups[2].Value + " " + sql[end..];
            }
            return OrderBy.Replace( sql, m => SelectListColumn( sql, m.Index, m.Groups[1].Value ) ?? m.Value );
        }

        // SQL Server binds a bare ORDER BY name to the select-list column of that name, where SQLite finds it ambiguous
        // when a joined table has it too: the name becomes that column's qualified name.
        private static string? SelectListColumn( string sql, int orderBy, string name )
        {
            var start = -1;
            for ( int i = orderBy - 1, depth = 0; i >= 0 && depth >= 0 && start < 0; i-- )
            {
                if ( sql[i] == ')' ) depth++;
                else if ( sql[i] == '(' ) depth--;
                else if ( depth == 0 && Select.IsMatch( sql, i ) ) start = i + 6;
            }
            var items = new List<string>();
            for ( int i = start, depth = 0, from = start; start >= 0 && i < orderBy; i++ )
            {
                if ( sql[i] == '(' ) depth++;
                else if ( sql[i] == ')' ) depth--;
                else if ( depth > 0 ) continue;
                else if ( sql[i] == ',' || From.IsMatch( sql, i ) )
                {
                    items.Add( sql[from..i].Trim() );
                    if ( sql[i] != ',' ) break;
                    from = i + 1;
                }
            }
            return items.FirstOrDefault( item => Regex.IsMatch( item, $@"^(?:\[?\w+\]?\.)+\[?{name}\]?$", RegexOptions.IgnoreCase ) );
        }

        private void Prepare()
        {
            if ( _rewritten != null && CommandText == _rewritten ) return;
            var names = Parameters.Cast<SqliteParameter>().Select( p => p.ParameterName.TrimStart( '@', ':', '$' ) ).ToList();
            _rewritten = Parameter.Replace( Rewrite( CommandText ), m =>
                "@" + ( names.FirstOrDefault( n => string.Equals( n, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase ) ) ?? m.Groups[1].Value ) );
            CommandText = _rewritten;
        }

        public override SqliteDataReader ExecuteReader( CommandBehavior behavior )
        {
            Prepare();
            return base.ExecuteReader( behavior );
        }

        public override int ExecuteNonQuery()
        {
            Prepare();
            return base.ExecuteNonQuery();
        }

        public override object? ExecuteScalar()
        {
            Prepare();
            return base.ExecuteScalar();
        }
    }
}
