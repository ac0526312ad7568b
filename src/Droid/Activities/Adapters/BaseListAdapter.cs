/*
 * Supplies a list adapter that reads its rows from an ObservableCollection. GetView looks up the
 * item by position and hands it to OnGetView, which subclasses override to build the row. Count
 * and the indexer read the same collection.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyriLia.Certificati.Droid.Activities.Adapters
{
    abstract class BaseListAdapter<TModel> : BaseAdapter<TModel>
    {
        protected Activity Context { get; private set; }
        public ObservableCollection<TModel> Items { get; protected set; }

        public BaseListAdapter(Activity context)
            : this(context, null)
		{
		}
        public BaseListAdapter(Activity context, ObservableCollection<TModel> items)
        {
            Context = context;
            // A null collection is replaced by an empty one, so Count gives 0 instead of failing.
            this.Items = items?? new ObservableCollection<TModel>();
        }

        public override long GetItemId(int position)
        {
            // The id is just the row position, so it changes when items are inserted or removed
            // ahead of it.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
	        var item = this.Items[position];
			return OnGetView(convertView, item, parent);
        }

        protected virtual View OnGetView(View convertView, TModel item, ViewGroup parent)
        {
            return convertView;
        }

        public override int Count
        {
            get { return this.Items.Count; }
        }

        public override TModel this[int position]
        {
            get { return this.Items.ElementAt(position); }
        }
    }
}
