// Stand-in for the SAC service: the SOAP operations the app calls (InviaMalattia, RicercaMalattia,
// AnnullaMalattia, visualizzaElencoAssistiti, listaEsentiPerReddito), served over HTTP on
// 127.0.0.1. It checks the Basic credentials and the encrypted pincode of the doctors in its data
// file, and keeps the certificates sent to it in memory for as long as it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Sac
{
    public class SacServer : IDisposable
    {
        public const string CertificatesPath = "/CertServiceWeb/CertificatiMedici";
        public const string AssistitiPath = "/MediciInReteAuxServicesWeb/services/ElencoAssistiti";
        public const string EsentiPath = "/ListaEsentiRedditoWeb/services/ListaEsentiReddito";
        const string ActionPrefix = "http://ws.cert.sanita.finanze.it/";
        const string InvalidUser = "Identificativo utente non valido";

        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Cert = "http://cert.sanita.finanze.it/";
        static readonly XNamespace Assistiti = "http://elencoassistiti.ejb.auxservices.mir.sanita.finanze.it";
        static readonly XNamespace Esenti = "http://ejbs";

        readonly SacData _data;
        readonly RSA _key;
        readonly Dictionary<string, List<Certificate>> _certificates = new Dictionary<string, List<Certificate>>();
        readonly object _lock = new object();
        // Protocol numbers start from the clock so that a restarted server does not hand out the
        // numbers of an earlier run again.
        long _lastNumber = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 10;
        HttpListener _listener;
        Thread _thread;

        /// <param name="dataFile">The doctors' JSON file; null reads the built-in sac-data.json.</param>
        public SacServer(string dataFile = null)
        {
            _data = SacData.Load(dataFile);
            _key = RSA.Create();
            _key.ImportFromPem(SacData.ReadResource("sac-key.pem"));
        }

        public int Port { get; private set; }

        public Uri BaseAddress => new Uri($"http://127.0.0.1:{Port}/");

        public IReadOnlyList<Doctor> Doctors => _data.Doctors;

        /// <summary>
        /// Starts listening on 127.0.0.1 at the given port, or at a free one when 0, and returns it.
        /// </summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Port = port;
            _thread = new Thread(Listen) { IsBackground = true, Name = "SAC stand-in" };
            _thread.Start();
            return port;
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Close();
            _listener = null;
            _thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        void Listen()
        {
            var listener = _listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"SAC: {e.Message}");
                    try { Reply(context, 500, Fault("soapenv:Server", e.Message)); } catch { }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            if (path != CertificatesPath && path != AssistitiPath && path != EsentiPath)
            {
                Reply(context, 404, null);
                return;
            }

            var doctor = Authenticate(context.Request.Headers["Authorization"]);
            if (doctor == null)
            {
                Console.WriteLine($"SAC: {action}: credentials refused");
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SAC\"");
                Reply(context, 401, null);
                return;
            }

            XDocument request;
            try
            {
                request = XDocument.Parse(body);
            }
            catch (XmlException e)
            {
                Reply(context, 500, Fault("soapenv:Client", "Richiesta non valida: " + e.Message));
                return;
            }

            // Every operation but the exemption list carries the doctor's pincode, encrypted.
            XElement answer;
            if (path == EsentiPath && action == "listaEsentiPerReddito")
            {
                answer = ListaEsenti(doctor);
            }
            else
            {
                var pincode = Decrypt(Value(request, path == AssistitiPath ? "pinCodeIn" : "pincode"));
                if (pincode != doctor.Pincode)
                {
                    Console.WriteLine($"SAC: {action}: {doctor.User}: pincode refused");
                    Reply(context, 500, Fault("soapenv:Client", InvalidUser));
                    return;
                }

                if (path == AssistitiPath && action == "visualizzaElencoAssistiti")
                    answer = ElencoAssistiti(doctor);
                else if (path == CertificatesPath && action == ActionPrefix + "InviaMalattia")
                    answer = InviaMalattia(doctor, request);
                else if (path == CertificatesPath && action == ActionPrefix + "RicercaMalattia")
                    answer = RicercaMalattia(doctor, request);
                else if (path == CertificatesPath && action == ActionPrefix + "AnnullaMalattia")
                    answer = AnnullaMalattia(doctor, request);
                else
                {
                    Reply(context, 500, Fault("soapenv:Client", "Operazione non riconosciuta: " + action));
                    return;
                }
            }
            Console.WriteLine($"SAC: {action}: {doctor.User}: {(answer.Descendants("ricevutaNonOk").Any() ? "refused, " + answer.Descendants("descrizione").First().Value : "ok")}");
            Reply(context, 200, Envelope(answer));
        }

        Doctor Authenticate(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string credentials;
            try
            {
                credentials = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            var colon = credentials.IndexOf(':');
            if (colon < 0) return null;
            var user = credentials.Substring(0, colon);
            var password = credentials.Substring(colon + 1);
            return _data.Doctors.FirstOrDefault(d => d.User == user && d.Password == password);
        }

        /// <summary>
        /// Decrypts a base64 RSA PKCS#1 v1.5 value made with the stand-in's certificate; null when it
        /// is not one.
        /// </summary>
        string Decrypt(string base64)
        {
            if (string.IsNullOrWhiteSpace(base64)) return null;
            try
            {
                return Encoding.UTF8.GetString(_key.Decrypt(Convert.FromBase64String(base64.Trim()), RSAEncryptionPadding.Pkcs1));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return null;
            }
        }

        static string Value(XContainer request, string localName)
        {
            return request.Descendants().FirstOrDefault(e => e.Name.LocalName == localName)?.Value.Trim();
        }

        string NewNumber()
        {
            return Interlocked.Increment(ref _lastNumber).ToString(CultureInfo.InvariantCulture);
        }

        static string Now()
        {
            return DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        XElement InviaMalattia(Doctor doctor, XDocument request)
        {
            var worker = Worker(request);
            if (string.IsNullOrEmpty(worker))
                return NonOk("invioMalattiaResponse", "Codice fiscale del lavoratore non valido");

            var malattia = request.Descendants().First(e => e.Name.LocalName == "malattia");
            DateTime release, start, end;
            if (!ParseDate(Value(malattia, "dataRilascio"), out release) || !ParseDate(Value(malattia, "dataInizio"), out start)
                || !ParseDate(Value(malattia, "dataFine"), out end))
                return NonOk("invioMalattiaResponse", "Data non valida: le date devono avere la forma aaaa-mm-gg");
            if (end < start)
                return NonOk("invioMalattiaResponse", "La data di fine prognosi è precedente alla data di inizio");

            var certificate = new Certificate
            {
                Id = NewNumber(),
                Doctor = doctor.User,
                Received = Now(),
                ReleaseDate = release,
                StartDate = start,
                EndDate = end,
                Visit = Value(malattia, "visita"),
                Type = Value(malattia, "tipoCertificato"),
                Diagnosis = Value(malattia, "noteDiagnosi"),
                Worked = Value(malattia, "giornataLavorata"),
                Trauma = Value(malattia, "trauma"),
                Facilitation = Value(malattia, "agevolazioni")
            };
            lock (_lock)
            {
                if (!_certificates.TryGetValue(worker, out var list))
                    _certificates[worker] = list = new List<Certificate>();
                list.Add(certificate);
            }
            return Response("invioMalattiaResponse",
                new XElement("ricevutaOkInvioMalattia",
                    new XElement("idCertificato", certificate.Id),
                    new XElement("dataRicezione", certificate.Received)));
        }

        XElement RicercaMalattia(Doctor doctor, XDocument request)
        {
            var worker = Worker(request);
            if (string.IsNullOrEmpty(worker))
                return NonOk("ricercaMalattiaResponse", "Codice fiscale del lavoratore non valido");

            var ok = new XElement("ricevutaOkRicercaMalattia");
            lock (_lock)
            {
                foreach (var c in CertificatesOf(worker, doctor))
                {
                    ok.Add(new XElement("datiCertificato",
                        new XElement("idCertificato", c.Id),
                        new XElement("dataRicezione", c.Received),
                        new XElement("annullato", c.CancelId != null ? "true" : "false"),
                        new XElement("malattia",
                            new XElement("dataRilascio", c.ReleaseDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                            new XElement("dataInizio", c.StartDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                            new XElement("dataFine", c.EndDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                            new XElement("visita", c.Visit),
                            new XElement("tipoCertificato", c.Type))));
                }
            }
            return Response("ricercaMalattiaResponse", ok);
        }

        XElement AnnullaMalattia(Doctor doctor, XDocument request)
        {
            var worker = Worker(request);
            var id = Value(request, "idCertificato");
            string cancelId, received;
            lock (_lock)
            {
                var certificate = worker == null ? null : CertificatesOf(worker, doctor).FirstOrDefault(c => c.Id == id);
                if (certificate == null)
                    return NonOk("annullamentoMalattiaResponse", $"Certificato {id} non trovato per il lavoratore indicato");
                if (certificate.CancelId != null)
                    return NonOk("annullamentoMalattiaResponse", $"Il certificato {id} è già stato annullato");
                certificate.CancelId = cancelId = NewNumber();
                received = Now();
            }
            return Response("annullamentoMalattiaResponse",
                new XElement("ricevutaOkAnnullamentoMalattia",
                    new XElement("idAnnullamento", cancelId),
                    new XElement("dataRicezione", received)));
        }

        /// <summary>
        /// The certificates received for a worker's tax code, as kept, to look at what reached the SAC.
        /// </summary>
        public IReadOnlyList<Certificate> Received(string worker)
        {
            lock (_lock)
            {
                // Received is not one of the SAC's operations but a local call for the tests. The
                // array is a copy of the list, yet its Certificate objects are the ones kept, so a
                // later cancellation shows in their CancelId. The lookup uses the tax code as
                // given, while Worker stores it in upper case, so a lower-case code finds nothing.
                return _certificates.TryGetValue(worker, out var list) ? list.ToArray() : new Certificate[0];
            }
        }

        IEnumerable<Certificate> CertificatesOf(string worker, Doctor doctor)
        {
            return _certificates.TryGetValue(worker, out var list) ? list.Where(c => c.Doctor == doctor.User) : Enumerable.Empty<Certificate>();
        }

        XElement ElencoAssistiti(Doctor doctor)
        {
            var records = new XElement("arrayRecordAssistitiOut");
            foreach (var p in doctor.Patients)
            {
                // The record carries what the app reads from it (Patient.LoadFromXml): the tax code
                // and the name; the app decodes the birth date from the tax code.
                records.Add(new XElement("ElencoAssistitiRecord",
                    new XElement("codFiscAss", p.TaxCode),
                    new XElement("cognome", p.Surname),
                    new XElement("nome", p.Name)));
            }
            return new XElement(Assistiti + "visualizzaElencoAssistitiResponse",
                new XElement("visualizzaElencoAssistitiReturn", records));
        }

        XElement ListaEsenti(Doctor doctor)
        {
            var records = new XElement("assistitiEsenti");
            foreach (var e in doctor.Exemptions)
            {
                records.Add(new XElement("AssistitoEsenteDTO",
                    new XElement("codiceAsl", doctor.Asl),
                    new XElement("codiceEsenzione", e.Code),
                    new XElement("codiceFiscaleAss", e.TaxCode),
                    new XElement("codiceRegione", doctor.Region),
                    new XElement("dataA", e.To),
                    new XElement("dataDa", e.From)));
            }
            return new XElement(Esenti + "listaEsentiPerRedditoResponse",
                new XElement("listaEsentiPerRedditoReturn", records));
        }

        const string DateFormat = "yyyy-MM-dd";

        static bool ParseDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        /// <summary>The worker's tax code, sent encrypted; null when it can't be read.</summary>
        string Worker(XDocument request)
        {
            return Decrypt(Value(request, "codiceFiscale"))?.ToUpperInvariant();
        }

        /// <summary>The operation's response element in the certificate service's namespace.</summary>
        static XElement Response(string name, params object[] content)
        {
            return new XElement(Cert + name, new XAttribute(XNamespace.Xmlns + "cert", Cert), content);
        }

        static XElement NonOk(string response, string description)
        {
            return Response(response,
                new XElement("ricevutaNonOk",
                    new XElement("errore",
                        new XElement("tipoErrore", "E"),
                        new XElement("descrizione", description))));
        }

        static XElement Fault(string code, string text)
        {
            return Envelope(new XElement(Soap + "Fault",
                new XElement("faultcode", code),
                new XElement("faultstring", text)));
        }

        static XElement Envelope(XElement body)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Soap),
                new XElement(Soap + "Body", body));
        }

        static void Reply(HttpListenerContext context, int status, XElement envelope)
        {
            context.Response.StatusCode = status;
            if (envelope != null)
            {
                var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        public class Certificate
        {
            public string Id;
            public string Doctor;
            public string Received;
            public DateTime ReleaseDate;
            public DateTime StartDate;
            public DateTime EndDate;
            public string Visit;
            public string Type;
            public string Diagnosis;
            public string Worked;
            public string Trauma;
            public string Facilitation;
            public string CancelId;
        }
    }
}
