using System;
using System.Collections.Generic;
using System.Linq;
using cyriLia.Certificati;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Model;
using Xamarin.Auth;
using Xunit;

namespace Certificati.Tests
{
	/// <summary>
	/// SogeiClient against the SAC stand-in, at the SAC address setting of an app started with the
	/// local preferences.
	/// </summary>
	public class SacClientTests : IDisposable
	{
		readonly Device.Session _session;

		public SacClientTests()
		{
			string screen;
			_session = TestApp.Start(out screen);
		}

		public void Dispose()
		{
			_session.Dispose();
		}

		/// <summary>The account the authorization screen builds from what the doctor typed.</summary>
		static Account AccountOf(string password = TestApp.Password, string pincode = TestApp.Pincode)
		{
			return new Account(TestApp.User, new Dictionary<string, string>
			{
				{ "Username", TestApp.User },
				{ "Password", password },
				{ "Pincode", pincode },
				{ "ActivationCode", "ATTIVAZIONE" },
				{ "AslCode", "120201" },
				{ "RegionCode", "120" },
			});
		}

		static SogeiClient Client(string password = TestApp.Password, string pincode = TestApp.Pincode)
		{
			return new SogeiClient(AccountOf(password, pincode));
		}

		static Practitioner Practitioner()
		{
			return cyriLia.Certificati.Core.Model.Practitioner.LoadFromAccount(AccountOf());
		}

		static Patient Worker(string taxCode = "FRRGLI90S63H501S")
		{
			return new Patient { Id = taxCode, TaxCode = taxCode, Name = "Giulia", Surname = "Ferrari", ResidenceAddress = "Viale Marconi 18",
				ResidencePostalCode = "00146", ResidenceCity = "Roma", ResidenceProvince = "RM" };
		}

		static SendSicknessNoteResponse Send(SogeiClient client, Patient worker, DateTime start, DateTime end)
		{
			return client.SendSicknessNote(new SendSicknessNoteRequest
			{
				Patient = worker,
				AslCode = "120201",
				RegionCode = "120",
				SicknessNote = new SicknessNoteMEF { ReleaseDate = start, StartDate = start, EndDate = end, VisitKind = "A",
					TypeNote = "Inizio", DiagnosisNote = "Influenza", Incentives = "Terapia salvavita" }
			});
		}

		static CancelSicknessNoteResponse Cancel(SogeiClient client, Patient worker, string protocolId)
		{
			return client.CancelSicknessNote(new CancelSicknessNoteRequest { ProtocolId = protocolId, Patient = worker, AslCode = "120201", RegionCode = "120" });
		}

		[Fact]
		public void ElencoAssistitiAndElencoEsenti_GiveTheDoctorsPatientsAndExemptions()
		{
			var client = Client();

			var patients = client.ElencoAssistiti(Practitioner()).ToArray();
			var exemptions = client.ElencoEsenti(Practitioner()).ToArray();

			Assert.Equal(6, patients.Length);
			var laura = patients.Single(p => p.Id == "BNCLRA85M41F205C");
			Assert.Equal("Laura Bianchi", laura.Name + " " + laura.Surname);
			Assert.Equal(new DateTime(1985, 8, 1), laura.DateOfBirth);
			Assert.Equal("Female", laura.Gender);
			Assert.Equal(new[] { "RMNFNC78H09H501U:E03", "SPSGPP62C15F839R:E02" }, exemptions.Select(e => e.Id).OrderBy(id => id).ToArray());
			Assert.All(exemptions, e => Assert.Equal("120", e.CodiceRegione));
		}

		[Fact]
		public void SendSicknessNote_GivesAProtocolNumber_AndRicercaMalattiaListsIt()
		{
			var client = Client();
			var worker = Worker();
			var start = DateTime.Today;

			var sent = Send(client, worker, start, start.AddDays(3));

			Assert.False(string.IsNullOrEmpty(sent.IdCertificato));
			Assert.True((DateTime.Now - sent.ReceiptDate).Duration() < TimeSpan.FromMinutes(5));
			var listed = client.ListaCertificati(worker.TaxCode, "120", "120201").Single(n => n.ProtocolId == sent.IdCertificato);
			Assert.Equal(start, listed.StartDate);
			Assert.Equal(start.AddDays(3), listed.EndDate);
			Assert.Equal("A", listed.VisitKind);
			Assert.Equal("I", listed.TypeNote);
			Assert.False(listed.Deleted);
			Assert.Empty(client.ListaCertificati("CNTSRA88L59F205I", "120", "120201"));
		}

		[Fact]
		public void CancelSicknessNote_CancelsOnce_AndASecondCancelIsRefused()
		{
			var client = Client();
			var worker = Worker("RMNFNC78H09H501U");
			var sent = Send(client, worker, DateTime.Today, DateTime.Today.AddDays(1));

			var cancelled = Cancel(client, worker, sent.IdCertificato);

			Assert.False(string.IsNullOrEmpty(cancelled.IdAnnullamento));
			Assert.True(client.ListaCertificati(worker.TaxCode, "120", "120201").Single(n => n.ProtocolId == sent.IdCertificato).Deleted);
			var refused = Assert.Throws<Exception>(() => Cancel(client, worker, sent.IdCertificato));
			Assert.Contains("già stato annullato", refused.Message);
		}

		[Fact]
		public void SendSicknessNote_EndingBeforeItStarts_IsRefusedWithTheSacDescription()
		{
			var refused = Assert.Throws<Exception>(() => Send(Client(), Worker(), DateTime.Today, DateTime.Today.AddDays(-2)));

			Assert.Contains("precedente alla data di inizio", refused.Message);
		}

		[Fact]
		public void WrongPassword_GivesTheAuthenticationMessage()
		{
			var refused = Assert.Throws<AuthorizationException>(() => Client(password: "Sbagliata1").ElencoAssistiti(Practitioner()));

			Assert.Equal("Autenticazione non riuscita. Verificare le credenziali nelle impostazioni e riprovare", refused.Message);
		}

		[Fact]
		public void WrongPincode_GivesTheInvalidUserFault_AndAdvisesCheckingTheSettings()
		{
			var refused = Assert.Throws<Exception>(() => Send(Client(pincode: "0000000000"), Worker(), DateTime.Today, DateTime.Today.AddDays(1)));

			Assert.Contains("Identificativo utente non valido", refused.Message);
			Assert.Contains("Verificare le credenziali nelle impostazioni", refused.Message);
		}
	}
}
