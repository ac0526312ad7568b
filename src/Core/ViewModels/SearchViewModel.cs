/*
 * Base for search screens. SearchText and SearchResult raise change notifications when they
 * change, and subclasses implement Search. Nothing here calls Search or reads SearchText, so the
 * caller decides when a search runs.
 */
using cyriLia.Certificati.Core.Business;
using System.Collections.ObjectModel;

namespace cyriLia.Certificati.Core.ViewModels
{
    public abstract class SearchViewModel<T> : ViewModelBase
    {
        string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (value == _searchText)
                    return;

                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        ObservableCollection<T> _searchResult;

        public ObservableCollection<T> SearchResult
        {
            get { return _searchResult; }
            // Replacing the collection notifies bindings through SearchResult. Edits inside the
            // same ObservableCollection raise its own CollectionChanged instead.
            set
            {
                if (value == _searchResult)
                    return;

                _searchResult = value;
                OnPropertyChanged("SearchResult");
            }
        }

        public abstract void Search();
    }
}
