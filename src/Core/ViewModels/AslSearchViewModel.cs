/*
 * Lists the Asl entries of the region in RegionCode and hands the chosen one back to a waiting
 * listener. Search queries ClassificationDAL by RegionCode, and SelectAsl writes SelectedItem into
 * Callback.ReturnValue, so Callback and SelectedItem must be set before it is called.
 */
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;
using System.Collections.ObjectModel;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class AslSearchViewModel : SearchViewModel<Model.Asl>, ICallbackInvoker<cyriLia.Certificati.Core.Model.Asl>
    {
        public string RegionCode
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public Model.Asl SelectedItem
        {
            get { return Get<Asl>(); }
            set { Set(value); }
        }

        public void SelectAsl()
        {
            // With no listener set, selecting an Asl has no effect.
            if (Callback != null)
            {
                Callback.ReturnValue = SelectedItem;
            }
        }

        public override void Search()
        {
            SearchResult = new ObservableCollection<Model.Asl>(ClassificationDAL.SearchAslByRegion(RegionCode));
        }

        public ICallbackListener<Asl> Callback
        {
            get { return Get<ICallbackListener<Asl>>(); }
            set { Set(value); }
        }
    }
}
