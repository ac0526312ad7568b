/*
 * Searches cities through ClassificationDAL only when SearchText has at least three characters;
 * shorter or null text leaves the previous SearchResult in place.
 */
using System.Collections.ObjectModel;
using cyriLia.Certificati.Core.Data;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class CitySearchViewModel : SearchViewModel<Model.City>
    {
        public override void Search()
        {
            if (SearchText != null && SearchText.Length >= 3)
            {
                SearchResult = new ObservableCollection<Model.City>(ClassificationDAL.SearchCity(SearchText));
            }
        }
    }
}
