// Stand-in for Mono.Data.Sqlcipher's SqliteConnection: hands on to Microsoft.Data.Sqlite, without
// a connection pool, so each Open reads the database file as it is now.
using System.Data;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlcipher
{
	public class SqliteConnection
	{
		readonly Ms.SqliteConnection _inner;

		public SqliteConnection(string connectionString)
		{
			var builder = new Ms.SqliteConnectionStringBuilder(connectionString) { Pooling = false };
			_inner = new Ms.SqliteConnection(builder.ToString());
		}

		public ConnectionState State
		{
			get { return _inner.State; }
		}

		public void Open()
		{
			_inner.Open();
		}

		public void Close()
		{
			_inner.Close();
		}

		public SqliteCommand CreateCommand()
		{
			return new SqliteCommand(_inner.CreateCommand());
		}
	}
}
