/*
 * Shows each City as one line of text, its Name, in Android's built-in single-text row layout,
 * reusing the recycled row view when the list passes one in.
 */
using Android.App;
using Android.Widget;
using cyriLia.Certificati.Core.Model;
using System.Collections.ObjectModel;
using Android.Views;

namespace cyriLia.Certificati.Droid.Activities.Adapters
{
	internal class CitiesListAdapter : BaseListAdapter<City>
	{
		public CitiesListAdapter(Activity context, ObservableCollection<City> items)
			: base(context, items)
		{
		}

		protected override View OnGetView (View convertView, City item, ViewGroup parent)
		{
			var view = convertView??Context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
			view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = item.Name;

			return view;
		}
	}
}
