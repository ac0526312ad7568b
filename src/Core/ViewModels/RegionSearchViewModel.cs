/*
 * Middle step of the Asl selection chain. It lists regions matching SearchText, opens the Asl
 * selector for the chosen region with itself as listener, and passes the Asl it receives on to its
 * own Callback. The forwarding is wired in the constructor on the ReturnValue change, so a value
 * written by AslSearchViewModel reaches the original listener, such as AuthorizationViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class RegionSearchViewModel : SearchViewModel<Model.Region>, ICallbackInvoker<cyriLia.Certificati.Core.Model.Asl>, ICallbackListener<cyriLia.Certificati.Core.Model.Asl>
    {
        public Model.Region SelectedItem
        {
            get { return Get<Model.Region>(); }
            set { Set(value); }
        }

        public RegionSearchViewModel()
        {
            PropertyChanged += (sender, e) =>
            {
                // Forwarding happens only for a change notification named "ReturnValue", and only
                // while a Callback is set.
                if (e.PropertyName == "ReturnValue" && Callback != null)
                {
                    Callback.ReturnValue = ReturnValue;
                }
            };
        }

        public void SelectAsl()
        {
            var param = new Dictionary<string, object>();
            param.Add(Pages.Arguments.CallbackListener, this);
            // SelectedItem must be set before this call, because its CodiceRegione becomes the
            // region code for the Asl page.
            param.Add(Pages.Arguments.RegionCode, SelectedItem.CodiceRegione);

            ApplicationController.Current.NavigateTo(Pages.Identifiers.AslSelector, param);
        }

        public override void Search()
        {
            SearchResult = new ObservableCollection<Model.Region>(ClassificationDAL.SearchRegion(SearchText));
        }

        public ICallbackListener<Asl> Callback
        {
            get { return Get<ICallbackListener<Asl>>(); }
            set { Set(value); }
        }

        public Asl ReturnValue
        {
            get { return Get<Asl>(); }
            set { Set(value); }
        }
    }
}
