/*
 * Exposes one bindable date that raises PropertyChanged only when the value actually changes.
 */
using System;

namespace cyriLia.Certificati.Core.ViewModels
{
	public class DateViewModel : ViewModelBase
	{
		DateTime _selectedDate;
		public DateTime SelectedDate
		{
			get
			{
				return _selectedDate;
			}
			set
			{
				if (value == _selectedDate)
					return;

				_selectedDate = value;
				OnPropertyChanged();
			}
		}
	}
}
