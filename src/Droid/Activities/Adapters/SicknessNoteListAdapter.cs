/*
 * Android list adapter for sent sickness notes that stays in step with a
 * SicknessNoteSentViewModel. The constructor subscribes to the view model's property changes, so
 * the list takes new items or just redraws when the notes, the view mode or the selection change.
 * Each row shows a title, a description and an icon that marks the selected note, and cancelled
 * notes are drawn grey and struck through.
 */
namespace cyriLia.Certificati.Droid.Activities.Adapters {
	using System.ComponentModel;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using cyriLia.Certificati.Core.ViewModels;
	using cyriLia.Certificati.Core.ViewModels.Data;

	internal class SicknessNoteListAdapter : BaseListAdapter<SicknessNoteItemViewData>
	{
		private SicknessNoteSentViewModel viewModel;

		public SicknessNoteListAdapter(Activity context, SicknessNoteSentViewModel viewModel)
			: base(context)
		{
			this.viewModel = viewModel;
			// Only the notes property swaps in a new item collection; view mode and selection
			// changes just redraw the current rows, for example to move the grey icon.
			this.viewModel.PropertyChanged += (sender, e) =>
			                                  {
				                                  if (e.PropertyName == "SicknessNotes")
				                                  {
					                                  this.Items = viewModel.SicknessNotes;
					                                  this.NotifyDataSetChanged();
				                                  }
				                                  else if (e.PropertyName == "ViewMode")
				                                  {
					                                  this.NotifyDataSetChanged();
				                                  }
				                                  else if (e.PropertyName == "SelectedSicknessNote")
				                                  {
					                                  this.NotifyDataSetChanged();
				                                  }
			                                  };
		}

		protected override View OnGetView(View convertView, SicknessNoteItemViewData item, ViewGroup parent)
		{
			View view = convertView ?? this.Context.LayoutInflater.Inflate(Resource.Layout.SicknessNoteListItem, null);
			TextView titleView = view.FindViewById<TextView>(Resource.Id.Title);
			titleView.Text = item.Title;
			TextView descriptionView = view.FindViewById<TextView>(Resource.Id.Description);
			descriptionView.Text = item.Description;
			ImageView icon = view.FindViewById<ImageView>(Resource.Id.Image);
			// Selection is compared by reference, so only the very same object held as
			// SelectedSicknessNote gets the grey icon.
			icon.SetImageResource(item == viewModel.SelectedSicknessNote ? Resource.Drawable.icon_carto_grigio : Resource.Drawable.icon_carto);
			if (item.Annullato)
			{
				titleView.SetTextColor(Color.DarkGray);
				titleView.PaintFlags |= PaintFlags.StrikeThruText;
				descriptionView.SetTextColor(Color.DarkGray);
				descriptionView.PaintFlags |= PaintFlags.StrikeThruText;
				icon.Visibility = ViewStates.Gone;
			}
			else
			{
				titleView.SetTextColor(Color.Black);
				// Assigning the flags instead of OR-ing them clears any strike-through left on a
				// recycled view from a cancelled row.
				titleView.PaintFlags = PaintFlags.AntiAlias | PaintFlags.DevKernText;
				descriptionView.SetTextColor(Color.Black);
				descriptionView.PaintFlags = PaintFlags.AntiAlias | PaintFlags.DevKernText;
				icon.Visibility = ViewStates.Visible;
			}

			return view;
		}
	}
}
