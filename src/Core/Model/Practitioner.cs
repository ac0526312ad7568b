/*
 * The practitioner as a SQLite row whose Id is stored in the SubjectId column. LoadFromXml leaves
 * it unchanged. LoadFromAccount builds an instance from the properties of a Xamarin.Auth account
 * instead.
 */
using System;

using System.Xml.Linq;
using SQLite;
using System.Xml.Serialization;
using Xamarin.Auth;

namespace cyriLia.Certificati.Core.Model
{
    public class Practitioner : IEntity
	{
        [PrimaryKey]
        [Column("SubjectId")]
		public string Id
		{
			get;
			set;
		}

        public string AccountId
        {
            get;
            set;
        }

        public string Name
		{
			get;
			set;
		}

		public string Surname
		{
			get;
			set;
		}

		public string OfficeCity
		{
			get;
			set;
		}

		public string OfficeCityIstatCode
		{
			get;
			set;
		}

		public string OfficeAddress
		{
			get;
			set;
		}

        public string Email
        {
            get;
            set;
        }

        public string AslCode
        {
            get;
            set;
        }

        public string RegionCode
        {
            get;
            set;
        }

        public DateTime LastPublishedDate
        {
            get;
            set;
        }

        public void LoadFromXml(XElement entry)
        {
        }

        public static Practitioner LoadFromAccount(Account account)
        {
            // Returns null for a missing or not logged-in account, so every caller must handle
            // null.
            if (account == null || !account.IsLogged())
                return null;

            // Username fills both Id and Name, and a missing Username key throws
            // KeyNotFoundException. Surname and the office fields stay null. AslCode and
            // RegionCode fall back to an empty string when absent.
            return new Practitioner
            {
                Id = account.Properties["Username"],
                Name = account.Properties["Username"],
                AslCode = account.Properties.ContainsKey("AslCode") ? account.Properties["AslCode"] : "",
                RegionCode = account.Properties.ContainsKey("RegionCode") ? account.Properties["RegionCode"] : "",
            };
        }
	}
}
