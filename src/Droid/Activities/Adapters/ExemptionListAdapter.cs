/*
 * Android list adapter that shows each patient exemption as a two-line row. OnGetView reuses the
 * recycled view when present, or else inflates the platform's two-line list item layout. Text1
 * gets the exemption description and Text2 its code, so a reused row simply has both texts
 * overwritten.
 */
namespace cyriLia.Certificati.Droid.Activities.Adapters
{
	using System.Collections.ObjectModel;
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using cyriLia.Certificati.Core.Model;

	internal class ExemptionListAdapter : BaseListAdapter<PatientExemption>
	{
		public ExemptionListAdapter(Activity context, ObservableCollection<PatientExemption> items)
			: base(context, items)
		{
		}

		protected override View OnGetView(View convertView, PatientExemption item, ViewGroup parent)
		{
			View view = convertView ?? this.Context.LayoutInflater.Inflate(global::Android.Resource.Layout.SimpleListItem2, null);
			TextView titleView = view.FindViewById<TextView>(global::Android.Resource.Id.Text1);
			titleView.Text = item.DescrizioneEsenzione;
			TextView descriptionView = view.FindViewById<TextView>(global::Android.Resource.Id.Text2);
			descriptionView.Text = item.CodiceEsenzione;
			return view;
		}
	}
}
