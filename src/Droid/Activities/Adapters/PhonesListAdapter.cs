/*
 * Android list adapter for label and phone number pairs, using the app's PhoneListItem layout with
 * the key as the label and the value as the number.
 */
namespace cyriLia.Certificati.Droid.Activities.Adapters
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using cyriLia.Certificati.Core.Model;

	internal class PhonesListAdapter : BaseListAdapter<KeyValuePair<string,string>>
	{
		public PhonesListAdapter(Activity context, ObservableCollection<KeyValuePair<string, string>> items)
			: base(context, items)
		{
		}

		protected override View OnGetView(View convertView, KeyValuePair<string, string> item, ViewGroup parent)
		{
			// A new row is inflated on every call, and any recycled view passed in is ignored.
			View view = Context.LayoutInflater.Inflate(Resource.Layout.PhoneListItem, null);
			TextView labelView = view.FindViewById<TextView>(Resource.Id.Label);
			labelView.Text = item.Key;
			TextView phoneNumberView = view.FindViewById<TextView>(Resource.Id.PhoneNumber);
			phoneNumberView.Text = item.Value;
			// When the row has layout parameters, the parent grows by that row's height plus 10
			// for each row built.
			if (view.LayoutParameters != null)
			{
				parent.LayoutParameters.Height += view.LayoutParameters.Height + 10;
			}
			
			return view;
		}
	}
}
