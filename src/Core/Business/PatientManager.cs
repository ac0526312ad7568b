/*
 * Loads patients from local storage and overlays name and residence overrides saved on the device.
 * Missing province and postal code are filled in from a city lookup. UpdateLocalData writes those
 * overrides keyed by patient Id, and Read and GetAllPatients read them back, so a non-empty edited
 * value takes the place of the stored one. Missing exemption descriptions are completed from the
 * classification tables. Read and GetAllPatients log failures to the console and return null or an
 * empty list instead of throwing.
 */
using System;
using System.Linq;
using cyriLia.Certificati.Core.Model;
using SQLite;
using System.Collections.Generic;
using cyriLia.Certificati.Core.Client;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Shared;

namespace cyriLia.Certificati.Core.Business
{
    public class PatientManager
    {

        /// <summary>
        /// Only name overrides are applied here; residence overrides are applied by Read alone. Any
        /// failure, including a duplicate Id among the name overrides, gives an empty list.
        /// </summary>
        public IEnumerable<Patient> GetAllPatients()
        {
            try
            {

                var patients = PatientDAL.ReadAll();
                
                var customNameData = PatientCustomDataDAL.ReadAllCustomNameData();

                var updatedPatients = UpdatePatientsCustomNameData(patients, customNameData);

                return updatedPatients;

            }
            catch (Exception caughtException)
            {
                Console.WriteLine(caughtException.ToString());
                return new List<Patient>();
            }
        }
        public bool AnyPatient()
        {
            return PatientDAL.Count() > 0;
        }

        /// <summary>
        /// Works in three steps whose order matters. First it fills a missing province or postal
        /// code from the city table and saves that. Then it applies residence overrides, then name
        /// overrides. Only the first step is written back; the overrides change the returned object
        /// only. Any exception gives null.
        /// </summary>
        public Patient Read(string id)
        {
            try
            {
                var patient = DAL<Patient>.Read(id);

                // HACK
                if (!string.IsNullOrEmpty(patient.ResidenceCity))
                {
                    if (string.IsNullOrEmpty(patient.ResidenceProvince) || string.IsNullOrEmpty(patient.ResidencePostalCode))
                    {
                        // Runs only when the city name is set but the province or postal code is
                        // missing. Both are then overwritten from the city returned for that name
                        // and the patient is saved; with no match nothing changes.
                        var city = ClassificationDAL.GetCityByName(patient.ResidenceCity);
                        if (city != null)
                        {
                            patient.ResidenceProvince = city.Province;
                            patient.ResidencePostalCode = city.CAP;
                            DAL<Patient>.Save(patient);
                        }
                    }
                }

                if (patient != null && !string.IsNullOrEmpty(patient.Id))
                {
                    var customResidenceData = DAL<PatientCustomResidenceData>.Read(patient.Id);
                    // The custom code replaces the stored one only when the stored code has at
                    // least three characters, its third character is 1 or 9, and the custom code
                    // starts with the same three characters. Example: stored 20100 and custom
                    // 20121 give third character 1 and matching prefix 201, so 20121 is used. A
                    // custom 30121 would be ignored here and also below, since the stored code is
                    // not empty.
                    if (!string.IsNullOrEmpty(patient.ResidencePostalCode) && patient.ResidencePostalCode.Length >= 3)
                    {
                        var isComuneOmonimoCap = patient.ResidencePostalCode.Substring(2, 1) == "1" || patient.ResidencePostalCode.Substring(2, 1) == "9";  
                        if ((customResidenceData != null && !string.IsNullOrEmpty(customResidenceData.PostalCode) && customResidenceData.PostalCode.StartsWith(patient.ResidencePostalCode.Substring(0, 3))) && isComuneOmonimoCap)
                        {                           
                            //HACK RENDO USO DEL CAP CUSTOM
                            patient.ResidencePostalCode = customResidenceData.PostalCode;
                        }
                    }
                    

                    // From here on, a custom postal code only fills an empty one. A non-empty
                    // custom address, city or province always replaces the stored value.
                    if (customResidenceData != null)
                    {
                        if (!string.IsNullOrEmpty(customResidenceData.PostalCode) && string.IsNullOrEmpty(patient.ResidencePostalCode))
                        {
                            patient.ResidencePostalCode = customResidenceData.PostalCode;
                        }
                        if (!string.IsNullOrEmpty(customResidenceData.Address))
                        {
                            patient.ResidenceAddress = customResidenceData.Address;
                        }
                        if (!string.IsNullOrEmpty(customResidenceData.City))
                        {
                            patient.ResidenceCity = customResidenceData.City;
                        }
                        if (!string.IsNullOrEmpty(customResidenceData.Province))
                        {
                            patient.ResidenceProvince = customResidenceData.Province;
                        }
                    }

                    // Whitespace-only custom names are skipped, so an override can never blank out
                    // a name.
                    var customNameData = DAL<PatientCustomNameData>.Read(patient.Id);
                    if (customNameData != null)
                    {
                        if (!string.IsNullOrWhiteSpace(customNameData.Name))
                        {
                            patient.Name = customNameData.Name;
                        }
                        if (!string.IsNullOrWhiteSpace(customNameData.Surname))
                        {
                            patient.Surname = customNameData.Surname;
                        }
                    }
                }
                return patient;
            }
            catch (Exception caughtException)
            {
                Console.WriteLine(caughtException.ToString());
                return null;
            }
        }
        
        /// <summary>
        /// The patient must not be null. Each exemption without a description gets one from the
        /// lookup by exemption and region code and is saved. A failing lookup or save is swallowed,
        /// so the remaining exemptions are still processed and that one is returned without a
        /// description.
        /// </summary>
        public IEnumerable<PatientExemption> GetPatientExemptions(Patient patient)
        {
            var exemptions = PatientExemptionDAL.GetExemptionsByPatientTaxCode(patient.TaxCode);

            if (exemptions.Any(e => string.IsNullOrEmpty(e.DescrizioneEsenzione)))
            {
                foreach (var exemption in exemptions.Where(e => string.IsNullOrEmpty(e.DescrizioneEsenzione)))
                {
                    try
                    {
                        exemption.DescrizioneEsenzione = ClassificationDAL.GetExemptionDescription(exemption.CodiceEsenzione, exemption.CodiceRegione);
                        DAL<PatientExemption>.Save(exemption);

                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return exemptions;
        }

        /// <summary>
        /// Stores the patient's current name and residence as override records keyed by Id, stamped
        /// with local time, for Read and GetAllPatients to overlay later. A null patient or an
        /// empty Id stores nothing. Empty fields are stored as they are, but the overlay skips
        /// them.
        /// </summary>
        public void UpdateLocalData(Patient patient)
        {
            if(patient == null)
            {
                return;
            }

            UpdateName(patient.Id, patient.Name, patient.Surname);
            UpdateResidence(patient.Id, patient.ResidencePostalCode, patient.ResidenceAddress, patient.ResidenceCity, patient.ResidenceProvince);
        }

        void UpdateResidence(string patientId, string postalCode, string address, string city, string province)
        {
            if (string.IsNullOrEmpty(patientId))
            {
                return;
            }
            DAL<PatientCustomResidenceData>.Save(new PatientCustomResidenceData()
            {
                Id = patientId,
                PostalCode = postalCode,
                Address = address,
                City = city,
                Province = province,
                LastPublishedDate = DateTime.Now
            });
        }
        void UpdateName(string patientId, string name, string surname)
        {
            if (string.IsNullOrEmpty(patientId))
            {
                return;
            }
            Shared.DAL<PatientCustomNameData>.Save(new PatientCustomNameData()
            {
                Id = patientId,
                Name = name,
                Surname = surname,
                LastPublishedDate = DateTime.Now
            });
        }

        /// <summary>
        /// Returns the input untouched when there are no overrides. Otherwise it indexes the
        /// overrides by Id, which throws on a duplicate Id, and collects each patient into a new
        /// list. Name and surname are replaced only by non-blank override values. Patients are
        /// changed in place, so the input objects carry the new names as well.
        /// </summary>
        IEnumerable<Patient> UpdatePatientsCustomNameData(
                    IEnumerable<Model.Patient> patients,
                    IEnumerable<Model.PatientCustomNameData> customNameData)
        {
            if (customNameData == null || customNameData.Count() == 0)
            {
                return patients;
            }

            var customNameDataDictionary = customNameData.ToDictionary(x => x.Id);

            var updatedPatients = new List<Patient>();

            patients.ForEach(patient =>
            {
                if (customNameDataDictionary.ContainsKey(patient.Id))
                {
                    var newName = customNameDataDictionary[patient.Id].Name;
                    var newSurname = customNameDataDictionary[patient.Id].Surname;

                    if (!string.IsNullOrWhiteSpace(newName))
                    {
                        patient.Name = newName;
                    }

                    if (!string.IsNullOrWhiteSpace(newSurname))
                    {
                        patient.Surname = newSurname;
                    }
                }

                updatedPatients.Add(patient);
            });

            return updatedPatients;
        }
    }
}
