/*
 * Plain data classes. AslRegion and Asl map SQLite tables keyed by a Guid Id. Region is an
 * in-memory pair of a code and a description that is not mapped to a table. GlobalSettings is a
 * key/value row keyed by its string Key.
 */
using System;
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
	[Table("AslRegion")]
	public class AslRegion
	{
		public AslRegion()
		{
		}

		[PrimaryKey]
		public Guid Id
		{
			get;
			set;
		}

		public string CodiceRegione
		{
			get;
			set;
		}

		public string CodiceAsl
		{
			get;
			set;
		}

		public string CodiceIstat
		{
			get;
			set;
		}

		public bool Cancellato
		{
			get;
			set;
		}
	}

	[Table("Asl")]
	public class Asl
	{
		public Asl()
		{
		}

		[PrimaryKey]
		public Guid Id
		{
			get;
			set;
		}

		public string CodiceRegione
		{
			get;
			set;
		}

		public string CodiceAsl
		{
			get;
			set;
		}

		public string DescrizioneAsl
		{
			get;
			set;
		}
	}

	public class Region
	{
		public Region(string codiceRegione, string descrizioneRegione) : this(codiceRegione,  descrizioneRegione, null)
		{
		}

		Region(string codiceRegione, string descrizioneRegione, string codiceAsl)
		{
			CodiceRegione = codiceRegione;
			DescrizioneRegione = descrizioneRegione;
		}

		public string CodiceRegione
		{
			get;
			set;
		}

		public string DescrizioneRegione
		{
			get;
			set;
		}
	}

	/// <summary>
	/// With no Table attribute, sqlite-net names this table after the class, GlobalSettings.
	/// </summary>
	public class GlobalSettings
	{
		[PrimaryKey]
		public string Key
		{ get; set;
		}

		public string Value
		{ get; set;
		}
	}
}
