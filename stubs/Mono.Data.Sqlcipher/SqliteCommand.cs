// Stand-in for Mono.Data.Sqlcipher's SqliteCommand: hands on to Microsoft.Data.Sqlite.
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlcipher
{
	public class SqliteCommand
	{
		readonly Ms.SqliteCommand _inner;

		internal SqliteCommand(Ms.SqliteCommand inner)
		{
			_inner = inner;
		}

		public string CommandText
		{
			get { return _inner.CommandText; }
			set { _inner.CommandText = value; }
		}

		public Ms.SqliteParameterCollection Parameters
		{
			get { return _inner.Parameters; }
		}

		public SqliteDataReader ExecuteReader()
		{
			return new SqliteDataReader(_inner.ExecuteReader());
		}
	}
}
