/*
 * Generic static access to entities of type T in the AppData database: read, save and delete by
 * id. It also stores a per-type date of the last synced deletion in GlobalSettings.
 */
using System;
using System.Linq.Expressions;
using System.Xml;

using SQLite;

using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Shared
{
	public class DAL<T> : IDAL where T : IEntity, new()
	{
        public static DateTime GetLastPublishedDateForDeleted()
        {
            // For T = Patient the key is "LastSyncDate.Patient.Deleted".
            var deleteKey = "LastSyncDate." + typeof(T).Name + ".Deleted";
            var globalSetting = ConnectionProvider.Get(Databases.AppData).Find<GlobalSettings>(gs => gs.Key == deleteKey);
            // A missing row or an empty value gives DateTime.MinValue. Otherwise the value is
            // parsed as an XML date in UTC.
            return (globalSetting == null || String.IsNullOrEmpty(globalSetting.Value)) ? DateTime.MinValue : XmlConvert.ToDateTime(globalSetting.Value, XmlDateTimeSerializationMode.Utc);
		}

		/// <summary>
		/// The string is stored as given, so it must be in a format that XmlConvert.ToDateTime
		/// accepts for the getter above.
		/// </summary>
		public static void SetLastPublishedDateForDeleted(string lastDeleteDate)
		{
            ConnectionProvider.Get(Databases.AppData).InsertOrReplace(new GlobalSettings() { Key = "LastSyncDate." + typeof(T).Name + ".Deleted", Value = lastDeleteDate });
		}

		public static T Read(string id)
		{
			return ConnectionProvider.Get ( Databases.AppData ).Find<T> ( id );
		}

		public static int Save(params T[] items)
		{
			return ConnectionProvider.Get ( Databases.AppData ).InsertOrReplaceAll ( items, true );
		}

		public static int Delete(string id)
		{
			return ConnectionProvider.Get ( Databases.AppData ).Delete<T> ( id );
		}
	}
}
