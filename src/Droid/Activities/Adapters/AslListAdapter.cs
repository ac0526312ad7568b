/*
 * Android list adapter that shows each Asl as a single-line row holding its DescrizioneAsl text.
 * OnGetView reuses the recycled view when one is passed, and otherwise inflates the platform's
 * one-line list item layout, before filling its Text1 field.
 */
namespace cyriLia.Certificati.Droid.Activities.Adapters {
	using System.Collections.ObjectModel;
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using cyriLia.Certificati.Core.Model;

	internal class AslListAdapter : BaseListAdapter<Asl> {
		public AslListAdapter(Activity context, ObservableCollection<Asl> items)
			: base(context, items)
		{
		}

		protected override View OnGetView(View convertView, Asl item, ViewGroup parent)
		{
			View view = convertView ?? Context.LayoutInflater.Inflate(global::Android.Resource.Layout.SimpleListItem1, null);
			TextView titleView = view.FindViewById<TextView>(global::Android.Resource.Id.Text1);
			titleView.Text = item.DescrizioneAsl;
			return view;
		}
	}
}
