/*
 * Backs a patient list with optional sections. The grouped constructor flattens the groups into
 * one array in group order and keeps each key as a section, while the plain constructor has none.
 * The section methods map between section numbers and rows by matching surname prefixes against
 * the keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using Android.App;
using Android.Views;
using Android.Widget;
using cyriLia.Certificati.Core;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Droid.Activities.Adapters
{
	internal class PatientsListAdapter : BaseAdapter<Patient>
	{
		private readonly Activity _context;
		private string[] _sections;
		private Patient[] _allPatients;

		public PatientsListAdapter (Activity context, IEnumerable<IGrouping<string, Patient>> patients)
		{
			_context=context;
			var groups = patients as IGrouping<string, Patient>[] ?? patients.ToArray();
			_sections = groups.Select(p=>p.Key).ToArray();
			_allPatients = groups.SelectMany (v => v.ToList ()).ToArray ();
		}
		public PatientsListAdapter (Activity context, IEnumerable<Patient> patients)
		{
			_context=context;
			_sections = new string[]{};
			_allPatients = patients.ToArray();
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = convertView ??
			           _context.LayoutInflater.Inflate (Resource.Layout.ListItemPatient,
			                                           null);

			var nameView = view.FindViewById<TextView>(Resource.Id.TextViewPatientSurname);
			var dateOfBirthView = view.FindViewById<TextView>(Resource.Id.TextViewPatientDate);
			var patient = _allPatients[position];

			#region FixDataNascita

			//ai PC utente sono arrivati messaggi d'errore che mi fanno presupporre cheFISICAMENTE ci siano valori errati in database
			var date = patient.DateOfBirth;
			// A birth time at 22:00 or later is pushed past midnight into the next day: 23:15 gets
			// 1 hour and becomes 00:15, and 22:30 gets 2 hours and becomes 00:30. The change is
			// written back into the patient, so a later call no longer matches.
			if (date.Hour >= 22)
				patient.DateOfBirth = date.AddHours(24 - patient.DateOfBirth.Hour);

			#endregion

			nameView.Text = patient.Surname + " " + patient.Name;
			dateOfBirthView.Text = System.Xml.XmlConvert.ToString(patient.DateOfBirth, Constants.DisplayDateTimeFormat);

			return view;
		}

		public override int Count
		{
			get
			{
				return _allPatients.Length;
			}
		}

		public override Patient this [int position]
		{
			get
			{
				return _allPatients[position];
			}
		}

		public int GetPositionForSection(int section)
		{
			// Returns the first row whose surname starts with the section key, or -1 when none
			// does.
			return Array.FindIndex(_allPatients, patient=>patient.Surname.StartsWith(_sections[section]));
		}
		/// <summary>
		/// Returns the section that holds position: the last one whose start is not past it.
		/// </summary>
		public int GetSectionForPosition(int position)
		{
			int prevSection = 0;
			// A section with no matching row yields -1, which is never past the position, so that
			// section can still become the result. With no sections the loop is skipped and 0 is
			// returned.
			for (int i=0;i<_sections.Length;i++)
			{
				if (GetPositionForSection(i)> position)
				{
					break;
				}
				prevSection = i;
			}
			return prevSection;
		}
		public Java.Lang.Object[] GetSections()
		{
			return _sections.Select(s => (Java.Lang.Object)new Java.Lang.String(s)).ToArray();
		}
	}
}
