/*
 * Searches problems through a ProblemManager created once per instance, but only when SearchText
 * has three or more characters; shorter or null text leaves the previous SearchResult in place.
 */
using System.Collections.ObjectModel;
using cyriLia.Certificati.Core.Business;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class ProblemSearchViewModel : SearchViewModel<Problem>
    {
        public ProblemSearchViewModel()
        {
            _problemManager = new ProblemManager();
        }

        public override void Search()
        {
			if (SearchText != null && SearchText.Length >= 3)
            {
                SearchResult = new ObservableCollection<Problem>(_problemManager.SearchProblems(SearchText));
            }
        }

        private ProblemManager _problemManager;
    }
}
