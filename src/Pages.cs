/*
 * Holds the string names used for navigation: Identifiers lists dialog identifiers and Arguments
 * lists argument keys. The fields are public static and not readonly, so any code can reassign
 * them. The text sicknessNote appears both as the WriteSicknessNote identifier and as the
 * SicknessNote argument key.
 */
namespace cyriLia.Certificati
{
	public static class Pages
	{
		public static class Identifiers
		{
			public static string AccessCode = "accessCode";
			public static string SetAccessCode = "setAccessCode";
			public static string Patients = "patientList";
			public static string SogeiAuthorization = "sogeiAuthorization";
			public static string UsageRights = "usageRights";
			public static string Welcome = "welcome";
			public static string PatientDetail = "patientDetail";
			public static string WriteSicknessNote = "sicknessNote";
			public static string EditPatient = "editPatient";
			public static string SendMEF = "sendMEF";
			public static string SendSMS = "sendSMS";
			public static string SendMail = "sendMail";
			public static string Map = "map";
			public static string Phone = "phone";
			public static string SicknessNotesSent = "sentSicknessNotes";
			public static string Settings = "settings";
			public static string AslAndRegionalCode = "aslAndRegionalCode";
			public static string NewCertificate = "newCertificate";
			public static string RegionSelector = "regionSelector";
			public static string AslSelector = "aslSelector";
        }

		public static class Arguments
		{
			public static string ProtocolId = "protocolId";
			public static string Patient = "patient";
			public static string Practitioner = "practitioner";
			public static string ReleaseDate = "releaseDate";
			/// <summary>
			/// Declared as object rather than string, so using it where a string key is expected
			/// needs a cast.
			/// </summary>
			public static object ChooseType = "chooseType";
			public static string SicknessNote = "sicknessNote";
			public static string CallbackListener = "callbackListener";
			public static string RegionCode = "regionCode";
		}
	}
	/// <summary>
	/// The two kinds of item a choice can be about, region or Asl.
	/// </summary>
	public enum ChooseTypes{
		Region,
		Asl
	}

}
