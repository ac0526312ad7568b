/*
 * Turns a sickness note and its patient into XML entry documents, sends notes to the remote
 * certificate service, and keeps the local store of sent notes. PrepareForSend and
 * PrepareForSendProblemObservation fill fixed templates with escaped values and return UTF-8
 * streams. Send needs a logged-in MEF account, wraps the remote call in long-running-process
 * messages, and copies the returned protocol id and receipt date onto the note. Cancelling takes
 * two calls: RequestCancel asks the service and hands back the cancellation id and date, then
 * MarkAsCancelled flags the local note found by protocol id.
 */
using System;
using cyriLia.Certificati.Core.Model;
using SQLite;
using System.Collections.Generic;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Data;
using System.Runtime.Serialization;
using cyriLia.Certificati.Code.Data;
using System.IO;

namespace cyriLia.Certificati.Core.Business
{
    public class SicknessNoteManager
    {
        /// <summary>
        /// Returns a new stream that the caller owns. Device and archive ids come from the
        /// IDeviceInfo service, so the application controller must be set up before this runs.
        /// </summary>
        private Stream PrepareForSend(SicknessNoteRete sicknessNote, Patient patient)
        {
            IDeviceInfo deviceInfo = ApplicationController.Current.GetService<IDeviceInfo>();
            var deviceId = deviceInfo.DeviceId;
            var archiveId = deviceInfo.ArchiveId;
            // Like the Event, Workday and Facilities codes, this text is concatenated into the
            // template. It must therefore hold no braces, which string.Format would read as
            // placeholders, and no XML special characters, since it is not escaped.
            var noteText = "Inviato da Android";

            var residenceFormat = "<n n=\"Residence\">\n<n n=\"City\">\n<c n=\"Code\" cs=\"urn:rete.valvivex.it:istat:city\" c=\"{0}\"/>\n<v xsi:type=\"xs:string\">{1}</v>\n</n>\n<n n=\"Address\">\n<v xsi:type=\"xs:string\">{2}</v>\n</n>\n<n n=\"Number\">\n<v xsi:type=\"xs:string\"></v>\n</n>\n<n n=\"Zip\">\n<v xsi:type=\"xs:string\">{3}</v>\n</n>\n<n n=\"Province\">\n<v xsi:type=\"xs:string\">{4}</v>\n</n>\n</n>\n";
            string residence;
            // The residence block is emitted only when the residence address is non-empty. Its
            // city code is the Istat value of the city found by postal code, not by city name.
            if (!string.IsNullOrEmpty(patient.ResidenceAddress))
            {
                var city = ClassificationDAL.GetCityByPostalCode(patient.ResidencePostalCode);
                residence = string.Format(residenceFormat, EscapeXml(city.Istat), EscapeXml(patient.ResidenceCity), EscapeXml(patient.ResidenceAddress), EscapeXml(patient.ResidencePostalCode), EscapeXml(patient.ResidenceProvince));
            }
            else
            {
                residence = "";
            }

            var availabilityFormat = "<n n=\"Availability\">\n<n n=\"LastName\">\n<v xsi:type=\"xs:string\">{0}</v>\n</n>\n<n n=\"City\">\n<c n=\"Code\" cs=\"urn:rete.valvivex.it:istat:city\" c=\"{1}\"/>\n<v xsi:type=\"xs:string\">{2}</v>\n</n>\n<n n=\"Address\">\n<v xsi:type=\"xs:string\">{3}</v>\n</n>\n<n n=\"Number\">\n<v xsi:type=\"xs:string\"></v>\n</n>\n<n n=\"Zip\">\n<v xsi:type=\"xs:string\">{4}</v>\n</n>\n<n n=\"Province\">\n<v xsi:type=\"xs:string\">{5}</v>\n</n>\n</n>\n";
            string availability;
            // Same rule for availability, keyed on the availability address; this block also
            // carries the availability surname.
            if (!string.IsNullOrEmpty(patient.AvailabilityAddress))
            {
                var city = ClassificationDAL.GetCityByPostalCode(patient.AvailabilityPostalCode);
                availability = string.Format(availabilityFormat, EscapeXml(patient.AvailabilitySurname), EscapeXml(city.Istat), EscapeXml(patient.AvailabilityCity), EscapeXml(patient.AvailabilityAddress), EscapeXml(patient.AvailabilityPostalCode), EscapeXml(patient.AvailabilityProvince));
            }
            else
            {
                availability = "";
            }

            // Placeholder {12} is the owner and fills every personnel reference; {11} is the
            // patient record; {19} and {20} are the residence and availability blocks. The Event,
            // Workday and Facilities codes are joined in unformatted, outside string.Format's
            // arguments.
            var format = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<entry xmlns=\"urn:hcp.valvivex.it\">\n<category node=\"SicknessNote\" />\n<id>urn:rete.valvivex.it:clinicalrecords:sicknessnote:{0}</id>\n<application-id>{1}</application-id>\n<device-id>{2}</device-id>\n<archive-id>{3}</archive-id>\n<created>{4}</created>\n<published>{5}</published>\n<relationship node=\"Owner\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{12}</ref-id></relationship>\n<relationship node=\"Author\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{12}</ref-id></relationship>\n<relationship node=\"PatientRecord\">\t<ref-id>urn:rete.valvivex.it:secrets:patientrecord:{11}</ref-id></relationship>\n<relationship node=\"PatientRecordOwner\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{12}</ref-id></relationship>\n<status node=\"urn:rete.valvivex.it:metadata:status:Active\" />\n<content type=\"application/xml\" model=\"urn:valvivex.it:model\">\n  <n n=\"SicknessNote\" xmlns=\"urn:valvivex.it:model\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\n    <c n=\"Id\" cs=\"urn:rete.valvivex.it:clinicalrecords:sicknessnote\" c=\"{0}\" />\n    <n n=\"Title\">\n      <v xsi:type=\"xs:string\"></v>\n    </n>\n    <n n=\"Encounter\">\n      <n n=\"Date\">\n        <v xsi:type=\"xs:dateTime\">{5}</v>\n      </n>\n      <n n=\"Type\">\n        <v xsi:type=\"xs:string\"></v>\n      </n>\n      <n n=\"Reason\">\n        <v xsi:type=\"xs:string\"></v>\n      </n>\n      <c n=\"Criticality\" cs=\"urn:rete.valvivex.it:criticality\" c=\"Info\" />\n      <c n=\"Visibility\" cs=\"urn:rete.valvivex.it:visibility\" c=\"Normal\" />\n      <c n=\"Relevance\" cs=\"urn:rete.valvivex.it:relevance\" c=\"Normal\" />\n    </n>\n    <n n=\"ReleaseDate\">\n      <v xsi:type=\"xs:date\">{6}</v>\n    </n>\n    <c n=\"TypeNote\" cs=\"urn:rete.valvivex.it:typeNote\" c=\"{7}\" />\n    <n n=\"Sickness\">\n      <n n=\"Duration\">\n        <n n=\"BeginRange\">\n          <v xsi:type=\"xs:date\">{8}</v>\n        </n>\n        <n n=\"EndRange\">\n          <v xsi:type=\"xs:date\">{9}</v>\n        </n>\n      </n>\n      <n n=\"DiagnosisNote\">\n        <v xsi:type=\"xs:string\">{10}</v>\n      </n>\n      <c n=\"Nosology\" cs=\"urn:rete.valvivex.it:nosologic:code\" c=\"\" />\n      <n n=\"Problem\">\n        <c n=\"Code\" cs=\"urn:rete.valvivex.it:icd9cm:problem:code\" c=\"{13}\" />\n      <v xsi:type=\"xs:string\">{14}</v>\n      </n>\n    </n>\n{19}{20}"
                + "    <c n=\"Event\" cs=\"urn:rete.valvivex.it:event:type\" c=\"" + (sicknessNote.Trauma ? "Traumatic" : "Normal") + "\" />\n"
                + "    <c n=\"Work\" cs=\"urn:rete.valvivex.it:work:type\" c=\"Day\" />\n"
                + "    <c n=\"Workday\" cs=\"urn:rete.valvivex.it:workday:status\" c=\"" + (sicknessNote.Worked ? "Completed" : "NotCompleted") + "\" />\n"
                + "    <c n=\"Facilities\" cs=\"urn:rete.valvivex.it:facilities:type\" c=\"" + AdaptIncentives(sicknessNote.Incentives) + "\" />\n"
                + "    <n n=\"Note\">\n      <v xsi:type=\"xs:string\">" + noteText + "</v>\n    </n>\n"
                + "    <c n=\"Code\" cs=\"urn:rete.valvivex.it:sac:protocolNumber\" c=\"{18}\" />\n"
                + "    <n n=\"SacResponse\">\n    <n n=\"AcceptingDate\">\n      <v xsi:type=\"xs:dateTime\">{15}</v>\n    </n>\n    <n n=\"Status\">\n      <v xsi:type=\"xs:string\">{16}</v>\n    </n>\n    <n n=\"ErrorMessage\">\n      <v xsi:type=\"xs:string\">{17}</v>\n    </n>\n    </n>\n"
                + "    <n n=\"PatientRecord\">\n      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:secrets:patientrecord\" c=\"{11}\" />\n    </n>\n    <n n=\"Author\">\n      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{12}\" />\n    </n>\n    <n n=\"Owner\">\n      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{12}\" />\n    </n>\n    <n n=\"PatientRecordOwner\">\n      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{12}\" />\n    </n>\n    <n n=\"CreationDate\">\n      <v xsi:type=\"xs:dateTime\">{4}</v>\n    </n>\n  </n>\n</content>\n</entry>";

            var applicationId = "Certificati Android";


            // Arguments map by position. {0} is the note Id, used in both the entry id and the Id
            // code; {7} is the adapted type note; {13} and {14} are the ICD9 code and description;
            // {15} is the receipt date; {16} and {17} are empty, so status and error message stay
            // blank; {18} is the protocol id. Residence and availability are passed unescaped
            // because they are already XML built from escaped values. All dates use
            // Constants.DateTimeFormat.
            var xml = string.Format(format, EscapeXml(sicknessNote.Id), applicationId, EscapeXml(deviceId), EscapeXml(archiveId), sicknessNote.CreationDate.ToString(Constants.DateTimeFormat), sicknessNote.LastPublishedDate.ToString(Constants.DateTimeFormat), sicknessNote.ReleaseDate.ToString(Constants.DateTimeFormat), EscapeXml(AdaptTypeNote(sicknessNote.TypeNote)), sicknessNote.StartDate.ToString(Constants.DateTimeFormat), sicknessNote.EndDate.ToString(Constants.DateTimeFormat), EscapeXml(sicknessNote.DiagnosisNote), EscapeXml(sicknessNote.PatientRecord), EscapeXml(sicknessNote.Owner), EscapeXml(sicknessNote.ProblemICD9), EscapeXml(sicknessNote.ProblemDescription), sicknessNote.ReceiptDate.ToString(Constants.DateTimeFormat), "", "", EscapeXml(sicknessNote.ProtocolId), residence, availability);

            // The document is encoded once as UTF-8, matching its declaration, and the position is
            // set so a reader starts at the first byte.
            var memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Builds a ProblemObservation entry for the note's ICD9 problem. Its entry id is a new
        /// Guid on every call, so two calls for the same note give different ids. The observation
        /// and last-updated dates both take the note's creation date, and the Note value is left
        /// empty.
        /// </summary>
        public Stream PrepareForSendProblemObservation(SicknessNoteRete sicknessNote)
        {
            IDeviceInfo deviceInfo = ApplicationController.Current.GetService<IDeviceInfo>();
            var deviceId = deviceInfo.DeviceId;
            var archiveId = deviceInfo.ArchiveId;

            var format = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<entry xmlns=\"urn:hcp.valvivex.it\">\n<category node=\"ProblemObservation\" />\n<id>urn:rete.valvivex.it:clinicalrecords:problemobservation:{0}</id>\n<application-id>{1}</application-id>\n<device-id>{2}</device-id>\n<archive-id>{3}</archive-id>\n<created>{4}</created>\n<published>{5}</published>\n<relationship node=\"Owner\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{6}</ref-id></relationship>\n<relationship node=\"Author\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{6}</ref-id></relationship>\n<relationship node=\"PatientRecord\">\t<ref-id>urn:rete.valvivex.it:secrets:patientrecord:{7}</ref-id></relationship>\n<relationship node=\"PatientRecordOwner\">\t<ref-id>urn:rete.valvivex.it:personnelregistry:personnel:{6}</ref-id></relationship>\n<status node=\"urn:rete.valvivex.it:metadata:status:Active\" />\n<content type=\"application/xml\" model=\"urn:valvivex.it:model\">\n" +
                "  <n n=\"ProblemObservation\" xmlns=\"urn:valvivex.it:model\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\n" +
                "    <c n=\"Id\" cs=\"urn:rete.valvivex.it:clinicalrecords:problemobservation\" c=\"{0}\" />\n" +
                "    <n n=\"Problem\">\n" +
                "      <c n=\"Code\" cs=\"urn:rete.valvivex.it:icd9cm:problem:code\" c=\"{8}\" />\n" +
                "      <c n=\"Status\" cs=\"urn:rete.valvivex.it:problem:status\" c=\"Active\" />\n" +
                "      <v xsi:type=\"xs:string\">{9}</v>\n" +
                "    </n>\n" +
                "    <n n=\"ObservationDate\">\n" +
                "      <v xsi:type=\"xs:dateTime\">{10}</v>\n" +
                "    </n>\n" +
                "    <n n=\"LastUpdatedDate\">\n" +
                "      <v xsi:type=\"xs:dateTime\">{11}</v>\n" +
                "    </n>\n" +
                "    <n n=\"ProblemRelation\"/>\n" +
                "    <n n=\"Note\">\n" +
                "      <v xsi:type=\"xs:string\">{12}</v>\n" +
                "    </n>\n" +
                "    <n n=\"PatientRecord\">\n" +
                "      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:secrets:patientrecord\" c=\"{7}\" />\n" +
                "    </n>\n" +
                "    <n n=\"Author\">\n" +
                "      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{6}\" />\n" +
                "    </n>\n" +
                "    <n n=\"Owner\">\n" +
                "      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{6}\" />\n" +
                "    </n>\n" +
                "    <n n=\"PatientRecordOwner\">\n" +
                "      <c n=\"RefId\" cs=\"urn:rete.valvivex.it:personnelregistry:personnel\" c=\"{6}\" />\n" +
                "    </n>\n" +
                "    <n n=\"CreationDate\">\n" +
                "      <v xsi:type=\"xs:dateTime\">{4}</v>\n" +
                "    </n>\n" +
                "  </n>\n" +
                "</content>\n" +
                "</entry>";

            var applicationId = "Certificati Android";

            // The Guid is not escaped because its text holds only hex digits and hyphens. As in
            // PrepareForSend, the owner ({6}) fills every personnel reference and {7} is the
            // patient record.
            var xml = string.Format(format, Guid.NewGuid(), applicationId, EscapeXml(deviceId), EscapeXml(archiveId), sicknessNote.CreationDate.ToString(Constants.DateTimeFormat), sicknessNote.LastPublishedDate.ToString(Constants.DateTimeFormat), EscapeXml(sicknessNote.Owner), EscapeXml(sicknessNote.PatientRecord), EscapeXml(sicknessNote.ProblemICD9), EscapeXml(sicknessNote.ProblemDescription), sicknessNote.CreationDate.ToString(Constants.DateTimeFormat), sicknessNote.CreationDate.ToString(Constants.DateTimeFormat), "");

            var memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Returns null for null input, which string.Format prints as an empty string. Other values
        /// go through ToString, and &amp;, &lt;, &gt;, quote and apostrophe become entities, so
        /// "A&amp;B" turns into "A&amp;amp;B".
        /// </summary>
        static string EscapeXml(object value)
        {
            if (value == null) { return null; }
            return System.Security.SecurityElement.Escape(value.ToString());
        }

        /// <summary>
        /// Maps the three Italian labels to the codes written into the XML, using exact,
        /// case-sensitive matches. Any other text, such as "inizio", passes through unchanged. The
        /// text must not be null.
        /// </summary>
        string AdaptTypeNote(string text)
        {
            if (text.Equals("Inizio")) { return "Start"; }
            if (text.Equals("Continuazione")) { return "Continuos"; }
            if (text.Equals("Ricaduta")) { return "Relapse"; }
            return text;
        }
        /// <summary>
        /// Unlike AdaptTypeNote, unknown or empty values become an empty string, so the Facilities
        /// code never carries free text. Matches are exact and case-sensitive.
        /// </summary>
        string AdaptIncentives(string incentives)
        {
            if (string.IsNullOrEmpty(incentives)) { return ""; }
            if (incentives.Equals("Terapia salvavita")) { return "LifesavingTreatment"; }
            if (incentives.Equals("Causa di servizio")) { return "OccupationalDisease"; }
            if (incentives.Equals("Invalidità riconosciuta")) { return "Disability"; }
            return "";
        }

        /// <summary>
        /// Throws SACCredentialNotSetException before any message or remote call when the MEF
        /// account is not logged in. On success the protocol id and receipt date are written onto
        /// the note object only; nothing is saved here, so the caller must store the note.
        /// </summary>
        public void Send(SicknessNoteRete note, Patient patient, string aslCode, string regionCode)
        {
            if (!Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName).IsLogged())
            {
                throw new SACCredentialNotSetException();
            }

            try
            {
                MessagingCenter.Send<object, string>(ApplicationController.Current, Messages.LongRunningProcessStarted, "Sending SicknessNote");

                //Sogei
                var request = new SendSicknessNoteRequest();
                request.AslCode = aslCode;
                request.RegionCode = regionCode;
                request.SicknessNote = note;
                request.Patient = patient;

                var sogeiClient = new Core.Client.SogeiClient();
                var response = sogeiClient.SendSicknessNote(request);

                note.ProtocolId = response.IdCertificato;
                note.ReceiptDate = response.ReceiptDate;
            }
            finally
            {
                // Runs even when the remote call throws, so every started message is paired with a
                // stopped one; the exception still reaches the caller.
                MessagingCenter.Send<object, string>(ApplicationController.Current, Messages.LongRunningProcessStopped, "Sending SicknessNote");
            }

        }

        /// <summary>
        /// A remote query by tax code. The argument order is region then Asl code, the reverse of
        /// Send. Errors from the service are not caught.
        /// </summary>
        public IEnumerable<SicknessNoteMEF> MEFSentByPatient(Patient patient, string regionCode, string aslCode)
        {
            //Sogei
            var sogeiClient = new Core.Client.SogeiClient();
            return sogeiClient.ListaCertificati(patient.TaxCode, regionCode, aslCode);
        }

        /// <summary>
        /// Reads stored notes for the patient's record id, newest LastModifiedDate first. The ?
        /// placeholder binds the value instead of pasting it into the SQL. Any failure is logged to
        /// the console and gives an empty list.
        /// </summary>
        public IEnumerable<SicknessNoteRete> DeviceSentByPatient(Patient patient)
        {
            try
            {
                return ConnectionProvider.Get(Databases.ClinicalRecords).Query<SicknessNoteRete>("SELECT * FROM SicknessNoteRete WHERE PatientRecord = ? order by LastModifiedDate desc", patient.RecordId);
            }
            catch (Exception caughtException)
            {
                Console.WriteLine(caughtException.ToString());
                return new List<SicknessNoteRete>();
            }
        }

        /// <summary>
        /// Returns the first stored note with that protocol id, or null when none matches.
        /// </summary>
        public SicknessNoteMEF ReadByProtocolId(string protocolId)
        {
            return ConnectionProvider.Get(Databases.ClinicalRecords).Find<SicknessNoteMEF>(note => note.ProtocolId == protocolId);
        }

        /// <summary>
        /// Inserts the note or replaces the row with the same primary key. Failures are broadcast
        /// as ExceptionOccurred instead of thrown, so the caller cannot tell whether the write
        /// happened.
        /// </summary>
        public void Save(SicknessNoteMEF note)
        {
            try
            {
                ConnectionProvider.Get(Databases.ClinicalRecords).InsertOrReplace(note);
            }
            catch (Exception exception)
            {
                MessagingCenter.Send<object, Exception>(this, Messages.ExceptionOccurred, exception);
            }
        }

        /// <summary>
        /// Only asks the remote service and leaves the local note unchanged. Follow it with
        /// MarkAsCancelled, passing the returned id and date. Errors from the service call
        /// propagate.
        /// </summary>
        public void RequestCancel(string protocolId, Patient patient, string aslCode, string regionCode, out string idAnnullamento, out DateTime dataRicezioneAnnullamento)
        {
            
            var request = new CancelSicknessNoteRequest();
            request.AslCode = aslCode;
            request.RegionCode = regionCode;
            request.ProtocolId = protocolId;
            request.Patient = patient;

            var sogeiClient = new Core.Client.SogeiClient();
            var response = sogeiClient.CancelSicknessNote(request);

            idAnnullamento = response.IdAnnullamento;
            dataRicezioneAnnullamento = response.DataRicezione;
        }

        /// <summary>
        /// Does nothing when no note has that protocol id. Otherwise it always sets Deleted and
        /// keeps the existing DeleteId or DeleteDate when the matching argument is null. It saves
        /// through Save, so a failed write is only broadcast.
        /// </summary>
        public void MarkAsCancelled(string protocolId, string idAnnullamento = null, DateTime? dataRicezioneAnnullamento = null)
        {
            var note = ReadByProtocolId(protocolId);
            if (note != null)
            {
                note.Deleted = true;
                if (idAnnullamento != null)
                {
                    note.DeleteId = idAnnullamento;
                }

                if (dataRicezioneAnnullamento != null)
                {
                    note.DeleteDate = dataRicezioneAnnullamento.Value;
                }

                this.Save(note);
            }
        }
    }
}
