/*
 * Event data that carries one selected sickness note item.
 */
namespace cyriLia.Certificati.Droid.Activities.Adapters
{
	using System;
	using cyriLia.Certificati.Core.ViewModels.Data;

	public class SelectedItemEventArgs : EventArgs
	{
		public SicknessNoteItemViewData SelectedItem { get; set; }
	}
}
