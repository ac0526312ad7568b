using System;
using System.Linq;
using cyriLia.Certificati;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core.Model;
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

		static SogeiClient Client(string password = TestApp.Password, string pincode = TestApp.Pincode)
		{
			return new SogeiClient(TestApp.ActivatedAccount(password, pincode));
		}

		static Practitioner Practitioner()
		{
			// The name is fully qualified because, inside this class, Practitioner alone would
			// resolve to this method.
			return cyriLia.Certificati.Core.Model.Practitioner.LoadFromAccount(TestApp.ActivatedAccount());
		}

		static Patient Worker(string taxCode = "FRRGLI90S63H501S")
		{
			return TestApp.Worker(taxCode);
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

			var sent = TestApp.Send(client, worker, start, start.AddDays(3));

			Assert.False(string.IsNullOrEmpty(sent.IdCertificato));
			// Duration makes the difference absolute, so the check passes whichever side of now
			// the receipt time falls.
			Assert.True((DateTime.Now - sent.ReceiptDate).Duration() < TimeSpan.FromMinutes(5));
			// The region and ASL codes match the ones Send uses, and Single fails if the note is
			// listed zero times or more than once.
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
			var sent = TestApp.Send(client, worker, DateTime.Today, DateTime.Today.AddDays(1));

			var cancelled = TestApp.Cancel(client, worker, sent.IdCertificato);

			Assert.False(string.IsNullOrEmpty(cancelled.IdAnnullamento));
			Assert.True(client.ListaCertificati(worker.TaxCode, "120", "120201").Single(n => n.ProtocolId == sent.IdCertificato).Deleted);
			// Assert.Throws requires exactly Exception, not a subclass, so the refusal must come
			// out as a plain Exception.
			var refused = Assert.Throws<Exception>(() => TestApp.Cancel(client, worker, sent.IdCertificato));
			Assert.Contains("già stato annullato", refused.Message);
		}

		[Fact]
		public void SendSicknessNote_EndingBeforeItStarts_IsRefusedWithTheSacDescription()
		{
			var refused = Assert.Throws<Exception>(() => TestApp.Send(Client(), Worker(), DateTime.Today, DateTime.Today.AddDays(-2)));

			Assert.Contains("precedente alla data di inizio", refused.Message);
		}

		[Fact]
		public void WrongPassword_GivesTheAuthenticationMessage()
		{
			// The wrong password surfaces on the first call as AuthorizationException, carrying
			// the fixed message checked below.
			var refused = Assert.Throws<AuthorizationException>(() => Client(password: "Sbagliata1").ElencoAssistiti(Practitioner()));

			Assert.Equal("Autenticazione non riuscita. Verificare le credenziali nelle impostazioni e riprovare", refused.Message);
		}

		[Fact]
		public void WrongPincode_GivesTheInvalidUserFault_AndAdvisesCheckingTheSettings()
		{
			var refused = Assert.Throws<Exception>(() => TestApp.Send(Client(pincode: "0000000000"), Worker(), DateTime.Today, DateTime.Today.AddDays(1)));

			Assert.Contains("Identificativo utente non valido", refused.Message);
			Assert.Contains("Verificare le credenziali nelle impostazioni", refused.Message);
		}
	}
}
