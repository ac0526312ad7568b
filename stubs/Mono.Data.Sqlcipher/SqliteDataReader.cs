// Stand-in for Mono.Data.Sqlcipher's SqliteDataReader: hands on to Microsoft.Data.Sqlite.
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlcipher
{
	public class SqliteDataReader
	{
		readonly Ms.SqliteDataReader _inner;

		internal SqliteDataReader(Ms.SqliteDataReader inner)
		{
			_inner = inner;
		}

		public bool IsClosed
		{
			get { return _inner.IsClosed; }
		}

		public bool Read()
		{
			return _inner.Read();
		}

		public int GetOrdinal(string name)
		{
			return _inner.GetOrdinal(name);
		}

		public string GetString(int ordinal)
		{
			return _inner.GetString(ordinal);
		}

		public int GetInt32(int ordinal)
		{
			return _inner.GetInt32(ordinal);
		}

		public void Close()
		{
			_inner.Close();
		}
	}
}
