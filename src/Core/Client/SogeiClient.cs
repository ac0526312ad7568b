/*
 * Builds SOAP XML requests from the string templates in SogeiTemplates, sends them to the SAC
 * endpoints and turns the XML replies into model objects or exceptions. The constructor loads
 * username, password and pincode from an Account, and all public operations use those fields
 * through Post, which sends them as a Basic authorization header. Each operation picks a pair of
 * endpoints from the username, fills a template with string.Format, posts it, then looks for a
 * success node by XName and otherwise for a rejection node whose description becomes an exception
 * message. Transport failures go through the same fault-parsing logic, inline or in
 * HandleWebException, and ThrowGenericException rewrites timeout and parse-style messages into
 * user-facing Italian text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Security;
using Xamarin.Auth;
using cyriLia.Certificati.Core.Model;
using System.Xml.Linq;
using System.Text;

namespace cyriLia.Certificati.Core.Client
{
    /// <summary>
    /// Client per comunicare con il Sistema di Accoglienza Centrale
    /// </summary>
    public class SogeiClient
    {
        /// <summary>
        /// Credentials are set only in the constructor and read by every request: the username
        /// picks the endpoints and, with the password, forms the Basic header, and the pincode is
        /// encrypted into each request body.
        /// </summary>
        private string _username;
        private string _password;
        private string _pincode;

        private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzz";
        /// <summary>
        /// Date layout used both to write the three certificate dates into the send request and to
        /// parse them back in ParseCertificateList: four-digit year, two-digit month and day,
        /// separated by hyphens.
        /// </summary>
        private const string DateTimeShortFormat = "yyyy-MM-dd";

        /// <summary>
        /// Passing null makes the other constructor fall back to the account stored in
        /// Context.Current for the MEF service.
        /// </summary>
        public SogeiClient() : this(null) { }

        /// <summary>
        /// Throws when neither the argument nor the stored account is available, so a constructed
        /// client always has its three credential fields read from the account's properties.
        /// </summary>
        public SogeiClient(Account account)
        {
            // The explicit account wins; the stored account is looked up only when the argument is
            // null.
            account = account ?? Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName);
            if (account != null)
            {
                _username = account.Properties["Username"].ToString();
                _password = account.Properties["Password"].ToString();
                _pincode = account.Properties["Pincode"].ToString();

                // One specific username is replaced by another before use; every operation
                // compares the username with the replacement value to choose its alternate
                // endpoint set, so the two comparisons must be kept in step.
                if (_username == "PROVAX00X00X000X")
                {
                    _username = "PROVAX00X00X000Y";
                }
            }
            else
            {
                // Failing here means no request can ever be built without credentials.
                throw new Exception(ErrorStrings.CredentialsNotFound);
            }
        }

        /// <summary>
        /// Maps the certificate type label to the one-letter code placed in tipoCertificato:
        /// "Inizio" gives "I", "Continuazione" gives "C", "Ricaduta" gives "R". Matching is exact
        /// and case-sensitive, so "inizio" or any other text yields an empty string.
        /// </summary>
        private string AdaptTypeNote(string typeNote)
        {
            // Null or empty input returns an empty string rather than null, so string.Format
            // always receives a value.
            if (string.IsNullOrEmpty(typeNote)) return string.Empty;

            if (typeNote.Equals("Inizio"))
            {
                return "I";
            }
            if (typeNote.Equals("Continuazione"))
            {
                return "C";
            }
            if (typeNote.Equals("Ricaduta"))
            {
                return "R";
            }
            else
                return string.Empty;

        }

        /// <summary>
        /// Maps an incentive label to a one-letter code: "Terapia salvavita" gives "T", "Causa di
        /// servizio" gives "C", "Invalidità riconosciuta" gives "I". Any other text, including a
        /// differently cased or accented variant, yields an empty string, which makes
        /// SendSicknessNote omit the agevolazioni element entirely.
        /// </summary>
        private string AdaptAgevolazioni(string incentives)
        {
            if (string.IsNullOrEmpty(incentives)) return string.Empty;

            if (incentives.Equals("Terapia salvavita"))
            {
                return "T";
            }
            if (incentives.Equals("Causa di servizio"))
            {
                return "C";
            }
            if (incentives.Equals("Invalidità riconosciuta"))
            {
                return "I";
            }
            else
                return string.Empty;

        }
        #region SogeiTemplates

        /// <summary>
        /// Raw SOAP envelopes used as composite format strings; since they pass through
        /// string.Format, any literal brace added to a template would have to be doubled or
        /// formatting throws a FormatException.
        /// </summary>
        public static class SogeiTemplates
        {
            public static readonly string InvioCertificato;
            public static readonly string ListaCertificati;
            public static readonly string RicercaMalattiaRequest;
            public static readonly string ElencoAssistitiRequest;
            public static readonly string ElencoEsentiRequest;
            public static readonly string AnnullamentoMalattiaRequest;
            public static readonly string InvioMalattiaRequest;
            public static readonly string Reperibilita;


            static SogeiTemplates()
            {
                // Placeholders: 0 encrypted pincode, 1 region, 2 ASL, 3 encrypted tax code, 4 to 7
                // residence street, postal code, city, province, 8 to 10 the three dates, 11 visit
                // kind, 12 certificate type code, 13 diagnosis note, 14 the optional reperibilita
                // fragment (placed before malattia, not in index order), 15 worked flag, 16 trauma
                // flag, 17 the optional agevolazioni element. The argument order in
                // SendSicknessNote must match these indexes.
                InvioMalattiaRequest = "<?xml version='1.0' encoding='utf-8'?>\n<s:Envelope xmlns:s='http://schemas.xmlsoap.org/soap/envelope/'>\n<s:Header>\n</s:Header>\n<s:Body xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'>\n<cert:invioMalattiaRequest xmlns:cert=\"http://cert.sanita.finanze.it/\">\t<medico xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t<pincode>{0}</pincode>\n\t\t<codiceRegione>{1}</codiceRegione>\n\t\t<codiceAsl>{2}</codiceAsl>\n\t</medico>\n\t<lavoratore xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t<codiceFiscale>{3}</codiceFiscale>\n\t</lavoratore>\n\t<residenza xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t<via>{4}</via>\n\t\t<civico>SNC</civico>\n\t\t<cap>{5}</cap>\n\t\t<comune>{6}</comune>\n\t\t<provincia>{7}</provincia>\n\t</residenza>\n{14}\t<malattia xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t<ruoloMedico>S</ruoloMedico>\n\t\t<dataRilascio>{8}</dataRilascio>\n\t\t<dataInizio>{9}</dataInizio>\n\t\t<dataFine>{10}</dataFine>\n\t\t<visita>{11}</visita>\n\t\t<tipoCertificato>{12}</tipoCertificato>\n\t\t<diagnosi>\n\t\t\t<noteDiagnosi>{13}</noteDiagnosi>\n\t\t</diagnosi>\n\t\t<giornataLavorata>{15}</giornataLavorata>\n\t\t<trauma>{16}</trauma>\n\t\t{17}\n\t</malattia>\n</cert:invioMalattiaRequest>\n</s:Body>\n</s:Envelope>";
                // Fragment inserted into placeholder 14 of the send template; 0 surname, 1 street,
                // 2 postal code, 3 city, 4 province. The street number is fixed to SNC, the same
                // as in the residence block.
                Reperibilita = "\t<reperibilita xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t<cognome>{0}</cognome>\n\t\t<indirizzo>\n\t\t\t<via>{1}</via>\n\t\t\t<civico>SNC</civico>\n\t\t\t<cap>{2}</cap>\n\t\t\t<comune>{3}</comune>\n\t\t\t<provincia>{4}</provincia>\n\t\t</indirizzo>\n\t</reperibilita>\n";
                // Placeholders: 0 encrypted pincode, 1 region code, 2 ASL code, 3 encrypted worker
                // tax code, filled by ListaCertificati.
                RicercaMalattiaRequest = "<?xml version='1.0' encoding='utf-8'?>\n<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\">\n\t<s:Header>\n\t</s:Header>\n\t<s:Body xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n\t\t<cert:ricercaMalattiaRequest xmlns:cert=\"http://cert.sanita.finanze.it/\">\n\t\t\t<medico>\n\t\t\t\t<pincode>{0}</pincode>\n\t\t\t\t<codiceRegione>{1}</codiceRegione>\n\t\t\t\t<codiceAsl>{2}</codiceAsl>\n\t\t\t</medico>\n\t\t\t<lavoratore>\n\t\t\t\t<codiceFiscale>{3}</codiceFiscale>\n\t\t\t</lavoratore>\n\t\t</cert:ricercaMalattiaRequest>\n\t</s:Body>\n</s:Envelope>";
                // Placeholders: 0 encrypted pincode, 1 region code, 2 ASL code, 3 encrypted worker
                // tax code, 4 certificate protocol id; codiceStruttura is always sent empty.
                AnnullamentoMalattiaRequest = "<?xml version='1.0' encoding='utf-8'?>\n<s:Envelope xmlns:s='http://schemas.xmlsoap.org/soap/envelope/'>\n\t<s:Header/>\n\t<s:Body xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'>\n\t\t<cert:annullamentoMalattiaRequest xmlns:cert=\"http://cert.sanita.finanze.it/\">\t\t\t<medico xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t\t\t<pincode>{0}</pincode>\n\t\t\t\t<codiceRegione>{1}</codiceRegione>\n\t\t\t\t<codiceAsl>{2}</codiceAsl>\n\t\t\t\t<codiceStruttura></codiceStruttura>\n\t\t\t</medico>\n\t\t\t<lavoratore xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">\n\t\t\t\t<codiceFiscale>{3}</codiceFiscale>\n\t\t\t</lavoratore>\n\t\t\t<idCertificato>{4}</idCertificato>\n\t\t</cert:annullamentoMalattiaRequest>\n\t</s:Body>\n</s:Envelope>";
                // Index order differs from element order: 1 fills codAslMedIn, 2 fills codRegMedIn
                // and 0 fills pinCodeIn, which is why ElencoAssistiti passes the pincode, then
                // ASL, then region.
                ElencoAssistitiRequest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\">\n\t<s:Header/>\n\t<s:Body xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n\t\t<visualizzaElencoAssistiti xmlns=\"http://elencoassistiti.ejb.auxservices.mir.sanita.finanze.it\">\n\t\t\t<elencoAssistitiDTO xmlns=\"\">\n\t\t\t\t<pwd xsi:nil=\"true\"/>\n\t\t\t\t<username xsi:nil=\"true\"/>\n\t\t\t\t<codiceAslUtente xsi:nil=\"true\"/>\n\t\t\t\t<codiceRegioneUtente xsi:nil=\"true\"/>\n\t\t\t\t<idUtenteRichiedente xsi:nil=\"true\"/>\n\t\t\t\t<assistito xsi:nil=\"true\"/>\n\t\t\t\t<arrayRecordAssistitiOut xsi:nil=\"true\"/>\n\t\t\t\t<listaMessaggi xsi:nil=\"true\"/>\n\t\t\t\t<isOperazioneValida xsi:nil=\"true\"/>\n\t\t\t\t<operazione xsi:nil=\"true\"/>\n\t\t\t\t<codAslMedIn>{1}</codAslMedIn>\n\t\t\t\t<codRegMedIn>{2}</codRegMedIn>\n\t\t\t\t<pinCodeIn>{0}</pinCodeIn>\n\t\t\t\t<codFiscMed xsi:nil=\"true\"/>\n\t\t\t</elencoAssistitiDTO>\n\t\t</visualizzaElencoAssistiti>\n\t</s:Body>\n</s:Envelope>";

                // Has no placeholders and is posted as is without string.Format, so it carries no
                // practitioner or credential data in the body.
                ElencoEsentiRequest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\">\n\t<s:Header/>\n\t<s:Body xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n\t\t<listaEsentiPerReddito xmlns=\"http://ejbs\" />\n\t</s:Body>\n</s:Envelope>";
            }
        }
        #endregion

        #region NodeNames

        /// <summary>
        /// Element names used to locate nodes in responses; XName.Get with only a local name
        /// matches elements in no namespace, so a reply that qualifies those elements would not be
        /// found by the unqualified names.
        /// </summary>
        private static class NodeNames
        {
            /// <summary>
            /// These two names carry a namespace and match only elements in exactly that namespace.
            /// </summary>
            public static XName RicevutaOkName = XName.Get("ricevutaOk", "http://inviocertificatoresponse.xsd.cert.mirsac.sanita.finanze.it");
            public static XName IdCertificatoName = XName.Get("idCertificato", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            /// <summary>
            /// Unqualified: used by every operation to find the rejection node and its descrizione.
            /// </summary>
            public static XName RicevutaNonOkName = XName.Get("ricevutaNonOk");


            public static XName IdTipoErroreName = XName.Get("tipoErrore");
            public static XName DescrizioneName = XName.Get("descrizione");

            /// <summary>
            /// Success nodes of the send, cancel and search replies, all matched without a
            /// namespace.
            /// </summary>
            public static XName RicevutaOkInvioMalattiaName = XName.Get("ricevutaOkInvioMalattia");
            public static XName RicevutaOkDataRicezioneName = XName.Get("dataRicezione");
            public static XName RicevutaOkIdCertificatoName = XName.Get("idCertificato");

            public static XName RicevutaOkIdAnnullamentoName = XName.Get("idAnnullamento");
            public static XName RicevutaOkAnnullamentoMalattiaName = XName.Get("ricevutaOkAnnullamentoMalattia");

            public static XName RicevutaOkRicercaMalattiaName = XName.Get("ricevutaOkRicercaMalattia");
            public static XName RicevutaOkDatiCertificatoName = XName.Get("datiCertificato");
            public static XName RicevutaOkDataRilascioName = XName.Get("dataRilascio");
            public static XName RicevutaOkDataInizioName = XName.Get("dataInizio");
            public static XName RicevutaOkDataFineName = XName.Get("dataFine");
            public static XName RicevutaOkVisitaName = XName.Get("visita");
            public static XName RicevutaOkTipoCertificatoName = XName.Get("tipoCertificato");
            public static XName RicevutaOkCertificatoName = XName.Get("malattia");
            public static XName RicevutaOkAnnullatoName = XName.Get("annullato");

            /// <summary>
            /// Namespaced success and rejection names for a certificate list reply; the list
            /// operation itself matches RicevutaOkRicercaMalattiaName instead.
            /// </summary>
            public static XName RicevutaListaOkName = XName.Get("ricevutaOk", "http://listacertificatiresponse.xsd.cert.mirsac.sanita.finanze.it");
            public static XName RicevutaListaNonOkName = XName.Get("ricevutaNonOk", "http://listacertificatiresponse.xsd.cert.mirsac.sanita.finanze.it");


            /// <summary>
            /// Certificate fields in the namespace shared with IdCertificatoName.
            /// </summary>
            public static XName CertificatoName = XName.Get("certificato", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName DatiCertificatoName = XName.Get("datiCertificato", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName DataRicezioneName = XName.Get("dataRicezione", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName DataRilascioName = XName.Get("dataRilascio", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName DataInizioName = XName.Get("dataInizio", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName DataFineName = XName.Get("dataFine", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName VisitaName = XName.Get("visita", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName TipoCertificatoName = XName.Get("tipoCertificato", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");
            public static XName AnnullatoName = XName.Get("annullato", "http://tipicert.xsd.cert.mirsac.sanita.finanze.it");

            /// <summary>
            /// Containers and record elements read by ParseArrayAssistiti and ParseAssistitiEsenti.
            /// </summary>
            public static XName ArrayRecordAssistitiOutName = XName.Get("arrayRecordAssistitiOut");
            public static XName ElencoAssistitiRecordName = XName.Get("ElencoAssistitiRecord");
            public static XName AssistitiEsentiName = XName.Get("assistitiEsenti");
            public static XName ElencoEsentiRecordName = XName.Get("AssistitoEsenteDTO");
        }

        #endregion

        /// <summary>
       /// Invio di un certificato al SAC
       /// </summary>
        public SendSicknessNoteResponse SendSicknessNote(SendSicknessNoteRequest request)
        {
            // Only this operation checks the credentials up front; the others rely on the
            // constructor having read them.
            if (string.IsNullOrEmpty(_username) || string.IsNullOrEmpty(this._password) || string.IsNullOrEmpty(this._pincode))
            {
                throw new SACCredentialNotSetException();
            }

            Uri uri;
            // The username chosen in the constructor decides whether the alternate or the main
            // certificate endpoint is used; the same test appears in ListaCertificati and
            // CancelSicknessNote.
            if (_username.EqualsIgnoreCase("PROVAX00X00X000Y"))
            {
                uri = new Uri("https://certservicetest.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }
            else
            {
                uri = new Uri("https://certservice.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }
            
            // Pincode and patient tax code are passed through SecUtil.Encrypt before they go into
            // the template; the other fields are sent as given or escaped.
            var encryptedPinCode = SecUtil.Encrypt(this._pincode);
            var regionCode = request.RegionCode;
            // The ASL code is passed through LastChars(3) before formatting; the region code is
            // used unchanged.
            var aslCode = request.AslCode.LastChars(3);
            var encryptedTaxCode = SecUtil.Encrypt(request.Patient.TaxCode);

            // Patient text is escaped before it goes into the XML body.
            var residenceAddress = SecurityElement.Escape(request.Patient.ResidenceAddress);
            var residencePostalCode = SecurityElement.Escape(request.Patient.ResidencePostalCode);
            var residenceCity = SecurityElement.Escape(request.Patient.ResidenceCity);
            var residenceProvince = SecurityElement.Escape(request.Patient.ResidenceProvince);

            // Each date is written with the short format, so the time part of the DateTime is
            // dropped.
            var releaseDate = request.SicknessNote.ReleaseDate.ToString(SogeiClient.DateTimeShortFormat);
            var startDate = request.SicknessNote.StartDate.ToString(SogeiClient.DateTimeShortFormat);
            var endDate = request.SicknessNote.EndDate.ToString(SogeiClient.DateTimeShortFormat);

            var visitKind = request.SicknessNote.VisitKind;
            var typeNote = AdaptTypeNote(request.SicknessNote.TypeNote);
            var detail = SecurityElement.Escape(request.SicknessNote.DiagnosisNote);
            // bool.ToString gives "True" or "False"; lowering it yields "true" or "false", the
            // lexical form XML Schema booleans use.
            var workerWorked = request.SicknessNote.Worked.ToString().ToLower();
            var trauma = request.SicknessNote.Trauma.ToString().ToLower();
            var incentives = AdaptAgevolazioni(request.SicknessNote.Incentives);

            // ServicePointManager is process-wide, so this replaces the callback for every HTTPS
            // request in the app; the lambda accepts a server certificate only when the SSL policy
            // reports no errors. Each operation sets it again before posting.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, ssl) => ssl == System.Net.Security.SslPolicyErrors.None);


            string reperibilitaXml;
            // The availability block is built only when an availability address is present; the
            // other availability fields are escaped but not checked, so empty ones produce empty
            // elements.
            if (!string.IsNullOrEmpty(request.Patient.AvailabilityAddress))
            {
                reperibilitaXml = string.Format(SogeiTemplates.Reperibilita,
                    SecurityElement.Escape(request.Patient.AvailabilitySurname), SecurityElement.Escape(request.Patient.AvailabilityAddress),
                    SecurityElement.Escape(request.Patient.AvailabilityPostalCode), SecurityElement.Escape(request.Patient.AvailabilityCity),
                    SecurityElement.Escape(request.Patient.AvailabilityProvince));
            }
            else
            {
                reperibilitaXml = string.Empty;
            }

            // Example: "Terapia salvavita" became "T" earlier and here becomes the element with T
            // inside; an empty code leaves placeholder 17 empty.
            if (!string.IsNullOrEmpty(incentives))
            {
                incentives = $"<agevolazioni>{incentives}</agevolazioni>";
            }

            // Argument positions 0 to 17 map one to one onto the template indexes listed with
            // InvioMalattiaRequest; visitKind is inserted without escaping.
            var requestText = string.Format(SogeiTemplates.InvioMalattiaRequest, encryptedPinCode,
                regionCode, aslCode,
                encryptedTaxCode,
                residenceAddress, residencePostalCode, residenceCity, residenceProvince,
                releaseDate, startDate, endDate,
                visitKind, typeNote,
                detail,
                reperibilitaXml,
                workerWorked,
                trauma,
                incentives);

            try
            {
                System.Console.WriteLine($"Sending sicknessnote to SAC: {uri}");
                // The send uses a form content type with a SOAPAction header rather than a
                // text/xml content type.
                var responseText = Post(uri, requestText, "application/x-www-form-urlencoded",
                    "http://ws.cert.sanita.finanze.it/InviaMalattia");
                // A reply that is not well-formed XML throws here and reaches the general catch,
                // where ThrowGenericException may replace the message.
                var responseDocument = XDocument.Parse(responseText);
                // Descendants searches the whole envelope, so the success node is found at any
                // depth; the first match is used.
                var ricevutaOkNode = responseDocument.Descendants(NodeNames.RicevutaOkInvioMalattiaName)
                    .FirstOrDefault();
                if (ricevutaOkNode != null)
                {
                    var idCertificato = ricevutaOkNode.Descendants(NodeNames.RicevutaOkIdCertificatoName)
                        .Select(n => n.Value).FirstOrDefault();
                    var dataRicezione = ricevutaOkNode.Descendants(NodeNames.RicevutaOkDataRicezioneName)
                        .Select(n => n.Value).FirstOrDefault();
                    var response = new SendSicknessNoteResponse
                    {
                        IdCertificato = idCertificato
                    };
                    DateTime parsedDataRicezione;
                    // ReceiptDate is set only when dataRicezione parses; a missing or malformed
                    // value leaves it at its default instead of failing the call.
                    if (DateTime.TryParse(dataRicezione, out parsedDataRicezione))
                    {
                        response.ReceiptDate = parsedDataRicezione;
                    }

                    return response;
                }
                else
                {
                    // Reached when there is no success node; the rejection's first descrizione
                    // becomes the exception message.
                    var ricevutaNonOkNode = responseDocument.Descendants(NodeNames.RicevutaNonOkName).FirstOrDefault();
                    if (ricevutaNonOkNode != null)
                    {
                        string descrizione = ricevutaNonOkNode.Descendants(NodeNames.DescrizioneName).Select(n => n.Value).FirstOrDefault();
                        Console.WriteLine(responseText);
                        // Example: a description containing the service-unavailable token gets ".
                        // Riprovare più tardi" appended before it is thrown.
                        if (descrizione != null && descrizione.ContainsIgnoreCase(ErrorTokens.SOGEI_ServiceUnavailable))
                        {
                            descrizione += ". Riprovare più tardi";
                        }
                        // This exception is caught by the general catch below, logged and passed
                        // to ThrowGenericException, then thrown again.
                        throw new Exception(descrizione);
                    }


                }
            }
            catch (WebException ex)
            {
                // The raw WebException is published through MessagingCenter before it is
                // translated; the other operations do not publish it.
                MessagingCenter.Send(this, Messages.ExceptionOccurred, ex);
                if (ex.Response != null)
                {
                    // The error body is read in full because it may hold a SOAP fault.
                    var error = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    Console.WriteLine(error);
                    if (ex.Response is HttpWebResponse httpResponse)
                    {
                        // A 401 always becomes an AuthorizationException, whatever the body
                        // contains.
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new AuthorizationException(ErrorStrings.AuthenticationFailed);
                        }
                        else
                        {
                            // Any other HTTP status is read as a SOAP fault; faultcode and
                            // faultstring are matched by local name, so any namespace prefix on
                            // them is ignored. A body that is not XML makes this Parse throw an
                            // XmlException out of the catch block.
                            var errorDocument = XDocument.Parse(error);
                            var errorCode = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultcode")
                                .Select(n => n.Value).FirstOrDefault();
                            var errorMessage = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultstring")
                                .Select(n => n.Value).FirstOrDefault();
                            // Example: a fault with neither element yields "Problema durante la
                            // comunicazione con il SAC: code - non definito. Riprovare più
                            // tardi."; a faultstring containing the invalid-user token ends with
                            // the settings hint instead.
                            throw new Exception(string.Format(ErrorStrings.SACServerError, errorCode ?? "code", errorMessage ?? "non definito",
                                errorMessage != null && errorMessage.Contains(ErrorTokens.SOGEI_InvalidUserID) ? ErrorStrings.CheckAgainSettings : ErrorStrings.TryLater));
                        }
                    }
                    else
                    {
                        throw new Exception(error);
                    }
                }

                // No response body: only the message is inspected, so a timeout becomes
                // TimeoutError text.
                throw ThrowGenericException(ex);
            }
            catch (Exception e)
            {
                // Exceptions thrown inside the WebException catch above do not reach this clause;
                // it handles failures from the try block, including the rejection exception.
                if (e != null && e.Message != null)
                {
                    Console.WriteLine(e.Message);
                }
                throw ThrowGenericException(e);

            }

            // Reached when the reply has neither a success nor a rejection node, so the caller
            // receives null.
            return null;
        }

        /// <summary>
        /// Ricerca assistiti medico
        /// </summary>
        public IEnumerable<Patient> ElencoAssistiti(Practitioner practitioner)
        {
            string regionCode;
            string aslCode;
            Uri uri;

            //codici regione e asl
            if (_username.EqualsIgnoreCase("PROVAX00X00X000Y"))
            {
                // Both branches read the same codes from the practitioner; only the endpoint
                // address depends on the username.
                regionCode = practitioner.RegionCode;
                aslCode = practitioner.AslCode;


                uri = new Uri("https://mirsactest.sanita.finanze.it/MediciInReteAuxServicesWeb/services/ElencoAssistiti");
            }
            else
            {
                regionCode = practitioner.RegionCode;
                aslCode = practitioner.AslCode;
                uri = new Uri("https://mirsac2.sanita.finanze.it/MediciInReteAuxServicesWeb/services/ElencoAssistiti");
            }

            // Same process-wide certificate callback as in SendSicknessNote.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, ssl) => ssl == System.Net.Security.SslPolicyErrors.None);

            var encryptedPincode = SecUtil.Encrypt(this._pincode);

            // The ASL code is passed through LastChars(3); the region goes in unchanged into
            // template index 2.
            var requestBody =
                string.Format(SogeiTemplates.ElencoAssistitiRequest, encryptedPincode, aslCode.LastChars(3),
                    regionCode);

            IEnumerable<Patient> result = null;
            try
            {
                // The SOAPAction here is a bare operation name, unlike the namespaced actions of
                // the certificate service.
                var xml = Post(uri, requestBody, "text/xml; charset=utf-8", "visualizzaElencoAssistiti");
                var response = XDocument.Parse(xml);

                var arrayRecordAssistitiOutNode = response.Descendants(NodeNames.ArrayRecordAssistitiOutName).FirstOrDefault();
                // An empty arrayRecordAssistitiOut is treated like a missing one, so the code
                // falls through to the message list.
                if (arrayRecordAssistitiOutNode != null && arrayRecordAssistitiOutNode.HasElements)
                {
                    result = ParseArrayAssistiti(arrayRecordAssistitiOutNode);
                }
                else
                {
                    // Looked up by local name in no namespace; the descrizioneMessaggio text of
                    // each MessageObj is joined with a newline after each.
                    var listaMessaggiNode =
                        response.Descendants("listaMessaggi").FirstOrDefault();
                    if (listaMessaggiNode != null)
                    {
                        var messaggioAssistiti = "";
                        var messageNodes = listaMessaggiNode.Descendants("MessageObj");
                        foreach (var messageNode in messageNodes)
                        {
                            var descrizione = messageNode.Descendants("descrizioneMessaggio").FirstOrDefault();
                            messaggioAssistiti += (descrizione != null ? descrizione.Value + "\n" : "");
                        }
                        // Thrown even when no MessageObj has a description, giving an exception
                        // with an empty message; if listaMessaggi is also missing, the method
                        // returns an empty sequence.
                        throw new Exception(messaggioAssistiti);
                    }
                }
            }
            catch (WebException ex)
            {
                // Same fault translation as SendSicknessNote, without publishing the exception.
                if (ex.Response != null)
                {
                    var error = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    Console.WriteLine(error);
                    if (ex.Response is HttpWebResponse httpResponse)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new AuthorizationException(ErrorStrings.AuthenticationFailed);
                        }
                        else
                        {
                            var errorDocument = XDocument.Parse(error);
                            var errorCode = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultcode")
                                .Select(n => n.Value).FirstOrDefault();
                            var errorMessage = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultstring")
                                .Select(n => n.Value).FirstOrDefault();
                            throw new Exception(string.Format(ErrorStrings.SACServerError, errorCode ?? "code", errorMessage ?? "non definito",
                                errorMessage != null && errorMessage.Contains(ErrorTokens.SOGEI_InvalidUserID) ? ErrorStrings.CheckAgainSettings : ErrorStrings.TryLater));
                        }
                    }
                    else
                    {
                        throw new Exception(error);
                    }

                }
                throw ThrowGenericException(ex);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw ThrowGenericException(e);
            }
            // Callers never receive null: a missing result becomes an empty sequence.
            return result ?? Enumerable.Empty<Patient>();
        }

        /// <summary>
        /// Creates one Patient per ElencoAssistitiRecord found anywhere under the container, in
        /// document order; each Patient fills itself via LoadFromXml.
        /// </summary>
        private IEnumerable<Patient> ParseArrayAssistiti(XElement arrayRecordAssistiti)
        {
            var result = new List<Patient>();
            var assistitoNodes = arrayRecordAssistiti.Descendants(NodeNames.ElencoAssistitiRecordName); //node per tipo paziente
            foreach (var assistitoNode in assistitoNodes)
            {
                var patient = new Patient();
                patient.LoadFromXml(assistitoNode);
                result.Add(patient);
            }


            return result;
        }

        /// <summary>
        /// Ricerca lista esenti per reddito
        /// </summary>

        public IEnumerable<PatientExemption> ElencoEsenti(Practitioner practitioner)
        {
            string regionCode;
            string aslCode;
            Uri uri;


            //codici regione e asl
            if (_username.EqualsIgnoreCase("PROVAX00X00X000Y"))
            {
                regionCode = practitioner.RegionCode;
                aslCode = practitioner.AslCode;


                uri = new Uri("https://mirservicetest.sanita.finanze.it/ListaEsentiRedditoWeb/services/ListaEsentiReddito");
            }
            else
            {
                regionCode = practitioner.RegionCode;
                aslCode = practitioner.AslCode;

                uri = new Uri("https://mirservice.sanita.finanze.it/ListaEsentiRedditoWeb/services/ListaEsentiReddito");
            }

            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, ssl) => ssl == System.Net.Security.SslPolicyErrors.None);

            // The template is sent unformatted, so the request does not depend on the
            // practitioner.
            var requestText = SogeiTemplates.ElencoEsentiRequest;
            IEnumerable<PatientExemption> result = null;
            try
            {
                var xml = Post(uri, requestText, "text/xml; charset=utf-8", "listaEsentiPerReddito");
                var responseDocument = XDocument.Parse(xml);
                // The first assistitiEsenti element found anywhere in the reply is parsed; a
                // rejection is looked for only if it is missing.
                var assistitiEsentiNode = responseDocument.Descendants(NodeNames.AssistitiEsentiName).FirstOrDefault();
                if (assistitiEsentiNode != null)
                {
                    result = ParseAssistitiEsenti(assistitiEsentiNode);
                }
                else
                {
                    // When neither node exists, result stays null and the method returns an empty
                    // sequence.
                    var ricevutaNonOkNode = responseDocument.Descendants(NodeNames.RicevutaNonOkName).FirstOrDefault();
                    if (ricevutaNonOkNode != null)
                    {
                        string descrizione = ricevutaNonOkNode.Descendants(NodeNames.DescrizioneName).Select(n => n.Value).FirstOrDefault();
                        if (descrizione != null && descrizione.ContainsIgnoreCase(ErrorTokens.SOGEI_ServiceUnavailable))
                        {
                            descrizione += ". Riprovare più tardi.";
                        }
                        throw new Exception(descrizione);
                    }
                }
            }
            catch (WebException ex)
            {
                // HandleWebException throws on every path, so a WebException never reaches the
                // return below.
                HandleWebException(ex);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw ThrowGenericException(e);
            }
            // Null result becomes an empty sequence so callers can enumerate without a null check.
            return result ?? Enumerable.Empty<PatientExemption>();
        }

        /// <summary>
        /// Reads every AssistitoEsenteDTO below the container into a PatientExemption.
        /// </summary>
        private IEnumerable<PatientExemption> ParseAssistitiEsenti(XElement assistitiEsenti)
        {
            var result = new List<PatientExemption>();
            var assistitoNodes = assistitiEsenti.Descendants(NodeNames.ElencoEsentiRecordName);
            foreach (var assistitoNode in assistitoNodes)
            {
                var patientExemption = new PatientExemption();
                patientExemption.LoadFromXml(assistitoNode);
                // Records lacking a tax code or exemption code are dropped, so the list may be
                // shorter than the number of records in the reply.
                if (!string.IsNullOrEmpty(patientExemption.CodiceFiscale) && !string.IsNullOrEmpty(patientExemption.CodiceEsenzione))
                    result.Add(patientExemption);
            }
            return result;
        }

        /// <summary>
        /// Searches the certificates issued for one worker; the caller supplies region and ASL, and
        /// the ASL is passed through LastChars(3).
        /// </summary>
        public IEnumerable<SicknessNoteMEF> ListaCertificati(string codiceFiscaleLavoratore, string regionCode, string aslCode)
        {
            Uri uri;

            if (_username.EqualsIgnoreCase("PROVAX00X00X000Y"))
            {
                uri = new Uri("https://certservicetest.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }
            else
            {
                uri = new Uri("https://certservice.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }

            var encryptedPincode = SecUtil.Encrypt(this._pincode);
            var encryptedCF = SecUtil.Encrypt(codiceFiscaleLavoratore);

            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, ssl) => ssl == System.Net.Security.SslPolicyErrors.None);

            // Arguments follow the template order: pincode, region, ASL, tax code, both sensitive
            // values encrypted.
            var requestBody = string.Format(SogeiTemplates.RicercaMalattiaRequest, encryptedPincode, regionCode,
                aslCode.LastChars(3),
                encryptedCF);
            IEnumerable<SicknessNoteMEF> result = null;
            try
            {
                // Unlike the send and cancel calls, this one declares a text/xml content type.
                var xml = Post(uri, requestBody, "text/xml; charset=utf-8",
                    "http://ws.cert.sanita.finanze.it/RicercaMalattia");
                var response = XDocument.Parse(xml);
                // The search success node is matched without a namespace; its datiCertificato
                // children are parsed by ParseCertificateList.
                var ricevutaOkNode = response.Descendants(NodeNames.RicevutaOkRicercaMalattiaName).FirstOrDefault();
                if (ricevutaOkNode != null)
                {
                    result = ParseCertificateList(ricevutaOkNode);
                }
                else
                {
                    var ricevutaNonOkNode = response.Descendants(NodeNames.RicevutaNonOkName).FirstOrDefault();
                    if (ricevutaNonOkNode != null)
                    {
                        string descrizione = ricevutaNonOkNode.Descendants(NodeNames.DescrizioneName).Select(n => n.Value).FirstOrDefault();
                        if (descrizione != null && descrizione.ContainsIgnoreCase(ErrorTokens.SOGEI_ServiceUnavailable))
                        {
                            descrizione += ". Riprovare più tardi.";
                        }
                        // Handled by the general catch below, like the other rejection exceptions.
                        throw new Exception(descrizione);
                    }


                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var error = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    Console.WriteLine(error);
                    if (ex.Response is HttpWebResponse httpResponse)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new AuthorizationException(ErrorStrings.AuthenticationFailed);
                        }
                        else
                        {
                            var errorDocument = XDocument.Parse(error);
                            var errorCode = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultcode")
                                .Select(n => n.Value).FirstOrDefault();
                            var errorMessage = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultstring")
                                .Select(n => n.Value).FirstOrDefault();
                            throw new Exception(string.Format(ErrorStrings.SACServerError, errorCode ?? "code", errorMessage ?? "non definito",
                                errorMessage != null && errorMessage.Contains(ErrorTokens.SOGEI_InvalidUserID) ? ErrorStrings.CheckAgainSettings : ErrorStrings.TryLater));
                        }
                    }
                    else
                    {
                        throw new Exception(error);
                    }

                }
                throw ThrowGenericException(ex);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw ThrowGenericException(e);
            }

            // An empty array is returned when the reply had neither success nor rejection node.
            return result ?? new SicknessNoteMEF[] { };
        }

        /// <summary>
        /// Only direct datiCertificato children are read, and every field is required: a missing
        /// element throws NullReferenceException and a bad value throws FormatException, failing
        /// the whole list rather than skipping one entry.
        /// </summary>
        private IEnumerable<SicknessNoteMEF> ParseCertificateList(XElement ricevutaOkNode)
        {
            var result = new List<SicknessNoteMEF>();
            var datiCertificatoNodes = ricevutaOkNode.Elements(NodeNames.RicevutaOkDatiCertificatoName);
            foreach (var datiCertificatoNode in datiCertificatoNodes)
            {
                // bool.Parse accepts only "true" or "false" in any case, with surrounding
                // whitespace allowed.
                var isDeleted =
                    bool.Parse(datiCertificatoNode.Element(NodeNames.RicevutaOkAnnullatoName).Value);

                // ProtocolId and the receipt date come from datiCertificato itself, while the
                // certificate details come from its malattia child.
                var sicknessNote = new SicknessNoteMEF
                {
                    ProtocolId = datiCertificatoNode.Element(NodeNames.RicevutaOkIdCertificatoName).Value,
                    ReceiptDate =
                        DateTime.Parse(datiCertificatoNode.Element(NodeNames.RicevutaOkDataRicezioneName).Value),
                    Deleted = isDeleted
                };

                var certificateNode = datiCertificatoNode.Element(NodeNames.RicevutaOkCertificatoName);
                // ParseExact with a null provider uses the current culture and requires exactly
                // the short layout; a value that carries a time part fails.
                sicknessNote.ReleaseDate = DateTime.ParseExact(
                    certificateNode.Element(NodeNames.RicevutaOkDataRilascioName).Value, SogeiClient.DateTimeShortFormat,
                    null);
                sicknessNote.StartDate = DateTime.ParseExact(
                    certificateNode.Element(NodeNames.RicevutaOkDataInizioName).Value, SogeiClient.DateTimeShortFormat,
                    null);
                sicknessNote.EndDate = DateTime.ParseExact(
                    certificateNode.Element(NodeNames.RicevutaOkDataFineName).Value, SogeiClient.DateTimeShortFormat,
                    null);

                // Visit kind and type are stored as the raw codes from the reply, not mapped back
                // to labels like those AdaptTypeNote accepts.
                sicknessNote.VisitKind = certificateNode.Element(NodeNames.RicevutaOkVisitaName).Value;
                sicknessNote.TypeNote = certificateNode.Element(NodeNames.RicevutaOkTipoCertificatoName).Value;

                result.Add(sicknessNote);
            }

            return result;
        }

        /// <summary>
        /// Annullamento di un certificato precedentemente inviato al SAC
        /// </summary>
        /// <param name="request"></param>
        public CancelSicknessNoteResponse CancelSicknessNote(CancelSicknessNoteRequest request)
        {
            // Both branches read the same request fields; only the endpoint differs.
            string codiceFiscaleLavoratore;
            string regionCode;
            string aslCode;
            Uri uri;


            if (_username.EqualsIgnoreCase("PROVAX00X00X000Y"))
            {
                codiceFiscaleLavoratore = request.Patient.TaxCode;
                regionCode = request.RegionCode;
                aslCode = request.AslCode;

                uri = new Uri("https://certservicetest.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }
            else
            {
                codiceFiscaleLavoratore = request.Patient.TaxCode;
                regionCode = request.RegionCode;
                aslCode = request.AslCode;

                uri = new Uri("https://certservice.sanita.finanze.it/CertServiceWeb/CertificatiMedici");
            }

            var encryptedPincode = SecUtil.Encrypt(this._pincode);
            var encryptedCF = SecUtil.Encrypt(codiceFiscaleLavoratore);

            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
               (sender, cert, chain, ssl) => ssl == System.Net.Security.SslPolicyErrors.None);


            // Here both the region and the ASL codes are passed through LastChars(3), unlike the
            // send and search calls, which pass the region code unchanged.
            var requestBody = string.Format(SogeiTemplates.AnnullamentoMalattiaRequest, encryptedPincode,
                regionCode.LastChars(3), aslCode.LastChars(3), encryptedCF,
                request.ProtocolId);
            try
            {
                Console.WriteLine($"Requesting cancel ProtocolId {request.ProtocolId} to SAC");
                // Same form content type as SendSicknessNote, with the cancel SOAPAction.
                var xml = Post(uri, requestBody, "application/x-www-form-urlencoded",
                    "http://ws.cert.sanita.finanze.it/AnnullaMalattia");
                var response = XDocument.Parse(xml);
                var ricevutaOkNode = response.Descendants(NodeNames.RicevutaOkAnnullamentoMalattiaName).FirstOrDefault();
                if (ricevutaOkNode != null)
                {
                    // Element looks only at direct children; a success node without idAnnullamento
                    // throws NullReferenceException, which the general catch rethrows.
                    var idAnnullamento = ricevutaOkNode.Element(NodeNames.RicevutaOkIdAnnullamentoName).Value;
                    // DateTime.Parse is strict here, unlike the TryParse used for the send
                    // receipt.
                    var dataRicezione = DateTime.Parse(ricevutaOkNode.Element(NodeNames.RicevutaOkDataRicezioneName).Value);
                    return new CancelSicknessNoteResponse
                    {
                        IdAnnullamento = idAnnullamento,
                        DataRicezione = dataRicezione
                    };
                }
                else
                {
                    var ricevutaNonOkNode = response.Descendants(NodeNames.RicevutaNonOkName).FirstOrDefault();
                    if (ricevutaNonOkNode != null)
                    {
                        string descrizione = ricevutaNonOkNode.Descendants(NodeNames.DescrizioneName).Select(n => n.Value).FirstOrDefault();
                        if (descrizione != null && descrizione.ContainsIgnoreCase(ErrorTokens.SOGEI_ServiceUnavailable))
                        {
                            descrizione += ". Riprovare più tardi.";
                        }
                        throw new Exception(descrizione);
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    var error = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    Console.WriteLine(error);
                    if (ex.Response is HttpWebResponse httpResponse)
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new AuthorizationException(ErrorStrings.AuthenticationFailed);
                        }
                        else
                        {
                            var errorDocument = XDocument.Parse(error);
                            var errorCode = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultcode")
                                .Select(n => n.Value).FirstOrDefault();
                            var errorMessage = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultstring")
                                .Select(n => n.Value).FirstOrDefault();
                            throw new Exception(string.Format(ErrorStrings.SACServerError, errorCode ?? "code", errorMessage ?? "non definito",
                                errorMessage != null && errorMessage.Contains(ErrorTokens.SOGEI_InvalidUserID) ? ErrorStrings.CheckAgainSettings : ErrorStrings.TryLater));
                        }
                    }
                    else
                    {
                        throw new Exception(error);
                    }

                }
                throw ThrowGenericException(ex);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw ThrowGenericException(e);
            }

            // Reached when the reply has neither a success nor a rejection node.
            return null;
        }

        /// <summary>
        /// Sends one POST synchronously and returns the reply body as a string; WebClient throws
        /// WebException for HTTP error statuses, which is what the callers' catch clauses depend
        /// on.
        /// </summary>
        private string Post(Uri address, string requestText, string contentType = "application/x-www-form-urlencoded", string soapAction = "")
        {
            // When the SAC address setting is set, the request goes there with the same path and query.
            var sacAddress = ApplicationController.Current.Settings.Get(Constants.Settings.SacAddress);
            if (!string.IsNullOrEmpty(sacAddress))
            {
                // Trailing slashes are trimmed because PathAndQuery starts with a slash, so a
                // setting ending in a slash still yields a single one; the original host and port
                // are replaced.
                address = new Uri(sacAddress.TrimEnd('/') + address.PathAndQuery);
            }
            // A new WebClient is created for each call, so headers from one request never carry
            // over to the next.
            var client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = contentType;
            // Basic credentials are username, colon, password in ASCII, then Base64; example:
            // "a:b" becomes "YTpi". Non-ASCII characters in either credential are encoded as
            // question marks.
            client.Headers[HttpRequestHeader.Authorization] =
                "Basic " +
                Convert.ToBase64String(Encoding.ASCII.GetBytes(_username + ":" + _password));
            // An empty SOAPAction leaves the header out altogether.
            if (!string.IsNullOrEmpty(soapAction))
            {
                client.Headers.Add("SOAPAction", soapAction);
            }
            // UploadString blocks until the whole reply arrives and uses the client's default
            // encoding for the body.
            return client.UploadString(address, requestText);
        }
        /// <summary>
        /// Shared form of the fault translation written inline in the other operations; it never
        /// returns normally: every path ends in a throw.
        /// </summary>
        private void HandleWebException(WebException ex)
        {
            // Without a response body, as on a timeout or a connection failure, only the exception
            // message can be inspected, at the end.
            if (ex.Response != null)
            {
                var error = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                Console.WriteLine(error);
                if (ex.Response is HttpWebResponse httpResponse)
                {
                    if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        throw new AuthorizationException(ErrorStrings.AuthenticationFailed);
                    }
                    else
                    {
                        var errorDocument = XDocument.Parse(error);
                        var errorCode = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultcode")
                            .Select(n => n.Value).FirstOrDefault();
                        var errorMessage = errorDocument.Descendants().Where(n => n.Name.LocalName == "faultstring")
                            .Select(n => n.Value).FirstOrDefault();
                        throw new Exception(string.Format(ErrorStrings.SACServerError, errorCode ?? "code", errorMessage ?? "non definito",
                            errorMessage != null && errorMessage.Contains(ErrorTokens.SOGEI_InvalidUserID) ? ErrorStrings.CheckAgainSettings : ErrorStrings.TryLater));
                    }
                }
                else
                {
                    throw new Exception(error);
                }
            }

            // ThrowGenericException returns the exception to throw; the throw keyword here is what
            // raises it.
            throw ThrowGenericException(ex);
        }

        /// <summary>
        /// Returns rather than throws, so callers write throw ThrowGenericException(e); throwing
        /// the returned original restarts its stack trace at the caller.
        /// </summary>
        private static Exception ThrowGenericException(Exception ex)
        {
            // Checked first, so a message containing the timeout token maps to TimeoutError even
            // if it also has the parse tokens.
            if (ex.Message.ContainsIgnoreCase(ErrorTokens.Timeout))
            {
                return new Exception(ErrorStrings.TimeoutError);
            }

            // All four tokens must be present; a message with only some of them falls through and
            // the original exception is returned.
            if (ex.Message.ContainsIgnoreCase(ErrorTokens.Expected) &&
                ex.Message.ContainsIgnoreCase(ErrorTokens.ButFound) &&
                ex.Message.ContainsIgnoreCase(ErrorTokens.Line) &&
                ex.Message.ContainsIgnoreCase(ErrorTokens.Position))
            {
                return new Exception(ErrorStrings.ProblemResponseTryLater);
            }
            // Any other exception comes back unchanged.
            return ex;
        }

        /// <summary>
        /// User-facing messages in Italian; SACServerError takes the fault code, fault text and a
        /// hint.
        /// </summary>
        private static class ErrorStrings
        {
            public const string CheckAgainSettings = "Verificare le credenziali nelle impostazioni e riprovare";
            public const string TryLater = "Riprovare più tardi";
            public const string ProblemResponseTryLater = "Si è verificato un problema temporaneo durante la comunicazione. Riprovare più tardi";
            public const string CredentialsNotFound = "Credenziali SAC non trovate. Verificare le credenziali nelle impostazioni e riprovare";
            public const string AuthenticationFailed = "Autenticazione non riuscita. Verificare le credenziali nelle impostazioni e riprovare";
            public const string TimeoutError = "Tempo scaduto per la comunicazione con il SAC. Riprovare più tardi";
            /// <summary>
            /// Example: code "soap:Server", text "errore" and hint TryLater give "Problema durante
            /// la comunicazione con il SAC: soap:Server - errore. Riprovare più tardi."
            /// </summary>
            public const string SACServerError = "Problema durante la comunicazione con il SAC: {0} - {1}. {2}.";
        }

        /// <summary>
        /// Substrings searched for in exception messages and fault texts; ContainsIgnoreCase is
        /// used for all but the invalid-user token, which is matched with the case-sensitive
        /// Contains.
        /// </summary>
        private static class ErrorTokens
        {
            public const string Timeout = "The request timed out";
            public const string Expected = "expected";
            public const string ButFound = "but found";
            public const string Line = "Line";
            public const string Position = "position";
            public const string SOGEI_ServiceUnavailable = "Servizio temporaneamente non disponibile";
            public const string SOGEI_InvalidUserID = "Identificativo utente non valido";
        }
    }
}
