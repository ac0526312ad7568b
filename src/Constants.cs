using Android.App;

namespace cyriLia.Certificati
{
	public static class Constants
	{
        /// <summary>
        /// K adds the UTC offset, e.g. "2020-01-02T03:04:05+01:00".
        /// </summary>
        public static string DateTimeFormat = "yyyy-MM-ddTHH:mm:ssK";

        public static string DisplayDateTimeFormat = "dd/MM/yyyy";

		public static string MessageDateTimeFormat = "dd/MM/yyyy HH:mm:ss";

		public static class Master
		{
			static string _baseAddress;

			/// <summary>
			/// Gets or sets the base address for retrieval requests.
			/// </summary>
			/// <value>The base address.</value>
			public static string BaseAddress
			{
				get
				{
					// Falls back to the default host until Init sets the address from settings.
					return _baseAddress ?? (_baseAddress = string.Format(BaseAddressFormat, DefaultHost));
				}
				set
				{
					_baseAddress = value;
				}
			}

			/// <summary>
			/// Gets or sets the base address format.
			/// </summary>
			/// <value>The base address format.</value>
			public static string BaseAddressFormat = "https://{0}/";

			/// <summary>
			/// Gets the default address.
			/// </summary>
			/// <value>The default address.</value>
			public static string DefaultHost = "services.example";

			public static class Addresses
			{
				public static string Patients = "patientregistry/patient";

				public static string Secrets = "secrets";

				public static string PatientExemption = "clinicalrecords/patientexemption";

				public static string IdentifyPractitioner = "authentication/identify";
			}

			/// <summary>
			/// OAuth configuration.
			/// </summary>
			public static class OAuth
			{
				public static class Endpoints
				{
					public static string RequestToken
					{
						get
						{
							return BaseAddress + "oauth/request_token";
						}
					}

					public static string Authorize
					{
						get
						{
							return BaseAddress + "oauth/authorize";
						}
					}

					public static string AccessToken
					{
						get
						{
							return BaseAddress + "oauth/access_token";
						}
					}

					public static string Logout
					{
						get
						{
							return BaseAddress + "oauth/logout";
						}
					}
				}
			}
		}

        /// <summary>
        /// Configuration for slave activity(ies).
        /// </summary>
        public static class Slave
        {
            /// <summary>
            /// Endpoint to receive access tokens.
            /// </summary>
            public static string CallbackAddress = "drc://certificati/success";

            public static class OAuth
            {
                public static string ConsumerKey = "YOUR_CONSUMER_KEY";

                public static string ConsumerSecret = "YOUR_CONSUMER_SECRET";
            }

            /// <summary>
            /// Configuration for accounts (Xamarin.Auth.Account).
            /// </summary>
            public static class Account
            {
                /// <summary>
                /// Name of the account for the MEF service (containing username, password and pincode).
                /// </summary>
                public static string MEFServiceName = "CERMEF";
            }
        }

        /// <summary>
        /// Names of settings.
        /// </summary>
        public static class Settings
        {
			public static string HostName = "hostname";
			public static string NotLogged = "notlogged";
			public static string DeleteDB = "delete_db";
            public static string MEFUsername = "mef_username";
            public static string MEFPassword = "mef_password";
            public static string MEFPincode = "mef_pincode";
            public static string MEFCodiceAsl = "mef_codiceAsl";
            public static string MEFCodiceRegione = "mef_codiceRegione";
            public static string UsageRights = "usageRights";
            /// <summary>
            /// Base address (e.g. http://127.0.0.1:8080/) to which SogeiClient sends its requests,
            /// keeping their path; unset, the SAC hosts written in SogeiClient.
            /// </summary>
            public static string SacAddress = "sac_address";
		}
	}
}
