/*
 * A patient row for SQLite, keyed by Id, with residence, availability and contact fields.
 * LoadFromXml fills only the identity fields from an XML entry: Id and TaxCode both come from the
 * codFiscAss element in upper case, and the date of birth and gender are derived from that code.
 * Both private helpers read the same five-character slice that starts at index 6 of the code: two
 * year digits, one month letter and two day digits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SQLite;

namespace cyriLia.Certificati.Core.Model
{
	public class Patient : IEntity
	{
        public Patient()
        {
        }

		[PrimaryKey]
		[Indexed]
		public string Id
		{ get; set;
		}

		public string Timestamp
		{ get; set;
		}

		[Indexed]
		public string Name
		{ get; set;
		}

		[Indexed]
		public string Surname
		{ get; set;
		}

		public string TaxCode
		{ get; set;
		}

		public string Gender
		{ get; set;
		}

		[Indexed]
		public DateTime DateOfBirth
		{ get; set;
		}

		public DateTime LastPublishedDate
		{ get; set;
		}

		public string ResidenceAddress
		{ get; set;
		}

		public string ResidenceCity
		{ get; set;
		}

		public string ResidencePostalCode
		{ get; set;
		}

		public string ResidenceProvince
		{ get; set;
		}

		public string AvailabilitySurname
		{ get; set;
		}

		public string AvailabilityAddress
		{ get; set;
		}

		public string AvailabilityCity
		{ get; set;
		}

		public string AvailabilityPostalCode
		{ get; set;
		}

		public string AvailabilityProvince
		{ get; set;
		}

		public string HomePhone
		{ get; set;
		}

		public string WorkPhone
		{ get; set;
		}

		public string MobilePhone
		{ get; set;
		}

		public string Email
		{ get; set;
		}

        public byte[] Picture
        { get; set; }

        public string RecordId
        { get; set; }

        public void LoadFromXml(XElement entry)
        {
            // Element returns null for a missing child, so reading .Value here throws
            // NullReferenceException when the entry lacks codFiscAss, nome or cognome.
            Id = entry.Element(XName.Get("codFiscAss", "")).Value.Trim().ToUpper();
            Name = entry.Element(XName.Get("nome", "")).Value.Trim();
            Surname = entry.Element(XName.Get("cognome", "")).Value.Trim();
            TaxCode = entry.Element(XName.Get("codFiscAss", "")).Value.Trim().ToUpper();
            // On any failure GetDateFromTaxCode returns an empty string, and ParseExact rejects it
            // with a FormatException. LoadFromXml then throws at this point, after Id, Name,
            // Surname and TaxCode have already been assigned.
            DateOfBirth = DateTime.ParseExact(GetDateFromTaxCode(TaxCode), "yyyy-MM-dd", null);
            Gender = GetGenderFromTaxCode(TaxCode);
        }

        private string GetGenderFromTaxCode(string taxCode)
        {
            // Substring(6, 5).Substring(3, 2) takes characters 9 and 10, the day digits. A day
            // above 31 counts as female: "45" gives 45, so Female, while "05" gives Male. A
            // non-digit pair throws here, because nothing catches it.
            var dayFromTaxCode = int.Parse(taxCode.Substring(6, 5).Substring(3, 2));
            var isMale = dayFromTaxCode <= 31;
            return isMale ? "Male" : "Female";
        }

        private string GetDateFromTaxCode(string taxCode)
        {
            try
            {
                taxCode = taxCode.ToUpper();
                // currentYear is the pivot for the century. With currentYear 25, year digits "03"
                // give 2003 and "85" give 1985.
                var currentYear = int.Parse(DateTime.Now.Year.ToString().LastChars(2));

                // Maps the twelve month letters to two-digit months. A letter missing from this
                // map throws KeyNotFoundException, and the catch below turns that into an empty
                // string.
                var monthByLetter = new Dictionary<string, string>();
                monthByLetter.Add("A", "01");
                monthByLetter.Add("B", "02");
                monthByLetter.Add("C", "03");
                monthByLetter.Add("D", "04");
                monthByLetter.Add("E", "05");
                monthByLetter.Add("H", "06");
                monthByLetter.Add("L", "07");
                monthByLetter.Add("M", "08");
                monthByLetter.Add("P", "09");
                monthByLetter.Add("R", "10");
                monthByLetter.Add("S", "11");
                monthByLetter.Add("T", "12");

                var dateInfo = taxCode.Substring(6, 5);
                var year = int.Parse(dateInfo.Substring(0, 2));
                var fullYear = (year <= currentYear ? "20" : "19") + year.ToString("00");
                var month = monthByLetter[dateInfo.Substring(2, 1)];
                var day = int.Parse(dateInfo.Substring(3, 2));
                // A day above 31 carries the +40 offset that GetGenderFromTaxCode reads as female:
                // 45 becomes 5 and is written as "05".
                if (day > 31)
                    day = day - 40;

                return string.Format("{0}-{1}-{2}", fullYear, month, day.ToString("00"));
            }
            catch
            {
                // A short code, a non-digit year or day, or an unknown month letter all yield an
                // empty string instead of an exception.
                return string.Empty;
            }
        }
    }
}
