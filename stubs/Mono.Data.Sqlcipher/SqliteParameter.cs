// Stand-in for Mono.Data.Sqlcipher's SqliteParameter: a Microsoft.Data.Sqlite parameter; a name
// without prefix matches @name, $name or :name in the command text.
namespace Mono.Data.Sqlcipher
{
	public class SqliteParameter : Microsoft.Data.Sqlite.SqliteParameter
	{
		public SqliteParameter(string parameterName, object value) : base(parameterName, value)
		{
		}
	}
}
