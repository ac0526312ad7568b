/*
 * Checks the data rules under the screens by calling the app's data access and manager classes
 * directly, with no screen steps. xUnit builds a new instance for each test, so each test gets its
 * own session from the constructor, and Dispose ends it afterwards. The tests cover the city, ASL
 * and problem searches against the seeded tables, the replacement of rows saved under an existing
 * key, the name overrides, and the XML loaders' trimming, upper-casing and decoding.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using cyriLia.Certificati;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Business;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;
using cyriLia.Certificati.Shared;
using Xunit;

namespace Certificati.Tests
{
	/// <summary>
	/// The core rules the screens rest on, through the app's own classes on the databases that
	/// Application.OnCreate/Init prepares in a new files folder.
	/// </summary>
	public class CoreTests : IDisposable
	{
		/// <summary>
		/// Only the databases that Start prepares are used here; the screen text it hands back is
		/// ignored.
		/// </summary>
		readonly Device.Session _session;

		public CoreTests()
		{
			string screen;
			_session = TestApp.Start(out screen);
		}

		public void Dispose()
		{
			// Ends the session that the constructor started for this test instance.
			_session.Dispose();
		}

		[Fact]
		public void SearchCity_FindsTheTextAnywhere_StartsFirst_SkipsSuppressedAndWithoutCap()
		{
			// Adds two rows that contain "ro" but must not come back: one flagged Soppresso = 1,
			// and one with an empty CAP.
			var baseDb = ConnectionProvider.Get(Databases.Base);
			baseDb.Execute("INSERT INTO Cities (UID, Name, CAP, Istat, TaxCode, RegionalCode, Province, Soppresso) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
				"999001", "ROCCA SOPPRESSA", "00010", "999001", "Z001", "120", "RM", 1);
			baseDb.Execute("INSERT INTO Cities (UID, Name, CAP, Istat, TaxCode, RegionalCode, Province, Soppresso) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
				"999002", "ROSETO SENZA CAP", "", "999002", "Z002", "120", "RM", 0);

			var names = ClassificationDAL.SearchCity("ro").Select(c => c.Name).ToArray();

			// Names starting with the text (ROMA, ROVERETO) come before names holding it later
			// (FROSINONE, VERONA), each group in name order, and neither added row appears.
			Assert.Equal(new[] { "ROMA", "ROVERETO", "FROSINONE", "VERONA" }, names);
		}

		/// <summary>
		/// The second case passes the region with a trailing space and still expects all ten Lazio
		/// ASLs, so the search cannot rely on an exact string match.
		/// </summary>
		[Theory]
		[InlineData("040", new[] { "AZIENDA PROVINCIALE PER I SERVIZI SANITARI DI TRENTO", "AZIENDA SANITARIA DELL'ALTO ADIGE" })]
		[InlineData("120 ", new[] { "ASL FROSINONE", "ASL LATINA", "ASL RIETI", "ASL ROMA 1", "ASL ROMA 2", "ASL ROMA 3", "ASL ROMA 4", "ASL ROMA 5", "ASL ROMA 6", "ASL VITERBO" })]
		public void SearchAslByRegion_ExpandsTrentinoAndLeavesOutAslsWithOnlyCancelledLinks(string region, string[] expected)
		{
			Assert.Equal(expected, ClassificationDAL.SearchAslByRegion(region).Select(a => a.DescrizioneAsl).ToArray());
		}

		[Fact]
		public void SearchProblems_OrdersByMatchPosition_ThenByTheMatchedCodeOrDescription()
		{
			var manager = new ProblemManager();

			// Codes starting with "46" come first in code order, and 346.9, where the match sits
			// one character in, comes last.
			Assert.Equal(new[] { "460", "461.9", "462", "463", "464.0", "465.9", "466.0", "346.9" },
				manager.SearchProblems("46").Select(p => p.Code).ToArray());
			// Descriptions beginning with the text come before the one where it appears after
			// "Rino".
			Assert.Equal(new[] { "Faringite acuta", "Faringite streptococcica", "Rinofaringite acuta [raffreddore comune]" },
				manager.SearchProblems("faringite").Select(p => p.Description).ToArray());
		}

		[Fact]
		public void Save_ReplacesTheRowWithTheSameKey()
		{
			// The second save reuses key A, so the count stays at 2 and A carries the later name.
			DAL<Patient>.Save(new Patient { Id = "A", TaxCode = "A", Name = "Anna" }, new Patient { Id = "B", TaxCode = "B", Name = "Bruno" });
			DAL<Patient>.Save(new Patient { Id = "A", TaxCode = "A", Name = "Alba" });

			Assert.Equal(2, PatientDAL.Count());
			Assert.Equal("Alba", DAL<Patient>.Read("A").Name);
			Assert.Equal("Bruno", DAL<Patient>.Read("B").Name);
		}

		[Fact]
		public void GetAllPatients_AppliesTheNameOverrides_IgnoringBlankOnes()
		{
			DAL<Patient>.Save(
				new Patient { Id = "RSSMRA70A01H501S", TaxCode = "RSSMRA70A01H501S", Name = "Mario", Surname = "Rossi" },
				new Patient { Id = "BNCLRA85M41F205C", TaxCode = "BNCLRA85M41F205C", Name = "Laura", Surname = "Bianchi" });
			// The override has a real name and a whitespace-only surname; the expected result
			// takes the name and keeps the stored surname.
			DAL<PatientCustomNameData>.Save(new PatientCustomNameData { Id = "RSSMRA70A01H501S", Name = "Marione", Surname = "  " });

			// Sorting by surname keeps the check independent of the order GetAllPatients returns.
			var patients = new PatientManager().GetAllPatients().OrderBy(p => p.Surname).ToArray();

			Assert.Equal(new[] { "Laura Bianchi", "Marione Rossi" }, patients.Select(p => p.Name + " " + p.Surname).ToArray());
		}

		/// <summary>
		/// The first case is lower case with surrounding spaces, so the Id comes back trimmed and
		/// upper-cased; its day field 01 gives Male, while 45 in the second gives the 5th and
		/// Female.
		/// </summary>
		[Theory]
		[InlineData(" rssmra70a01h501s ", "RSSMRA70A01H501S", "1970-01-01", "Male")]
		[InlineData("BNGAER86Z05L386G", "BNGAER86Z05L386G", "2012-12-05", "Female")]
		public void Patient_LoadFromXml_DecodesBirthDateAndSexFromTheTaxCode(string taxCode, string id, string birthDate, string gender)
		{
			var patient = new Patient();
			patient.LoadFromXml(new XElement("ElencoAssistitiRecord",
				new XElement("codFiscAss", taxCode), new XElement("cognome", " Rossi "), new XElement("nome", "Mario ")));

			Assert.Equal(id, patient.Id);
			Assert.Equal(id, patient.TaxCode);
			Assert.Equal("Mario", patient.Name);
			Assert.Equal("Rossi", patient.Surname);
			Assert.Equal(DateTime.Parse(birthDate), patient.DateOfBirth);
			Assert.Equal(gender, patient.Gender);
		}

		[Fact]
		public void PatientExemption_LoadFromXml_KeysByTaxCodeAndCode_AndResetsTheDescription()
		{
			// The description starts non-empty, so the final empty value shows that the loader
			// clears it.
			var exemption = new PatientExemption { DescrizioneEsenzione = "vecchia" };
			exemption.LoadFromXml(new XElement("AssistitoEsenteDTO",
				new XElement("codiceAsl", " 201 "), new XElement("codiceEsenzione", " E02 "), new XElement("codiceFiscaleAss", "SPSGPP62C15F839R"),
				new XElement("codiceRegione", "120"), new XElement("dataA", "2027-03-31"), new XElement("dataDa", "2026-04-01")));

			// The Id joins the trimmed tax code and the trimmed exemption code with a colon, and
			// the dates are read from yyyy-MM-dd text.
			Assert.Equal("SPSGPP62C15F839R:E02", exemption.Id);
			Assert.Equal("E02", exemption.CodiceEsenzione);
			Assert.Equal("201", exemption.CodiceAsl);
			Assert.Equal("120", exemption.CodiceRegione);
			Assert.Equal("", exemption.DescrizioneEsenzione);
			Assert.Equal(new DateTime(2026, 4, 1), exemption.DataDa);
			Assert.Equal(new DateTime(2027, 3, 31), exemption.DataA);
		}
	}
}
