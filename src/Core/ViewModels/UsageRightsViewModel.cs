/*
 * Shows the usage rights text from an embedded HTML resource and records the user's choice. Accept
 * and Deny each store the choice in the UsageRights setting, report true or false to Callback, and
 * navigate back with a "usageRights" parameter. Setting Callback resets the listener's ReturnValue
 * to null, so the listener sees null until a choice is made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace cyriLia.Certificati.Core.ViewModels
{
    public class UsageRightsViewModel : ViewModelBase, ICallbackInvoker<bool?>
    {
        public ICallbackListener<bool?> Callback
        {
            get { return Get<ICallbackListener<bool?>>(); }
            set
            {
                // The listener is stored first and then reset to null, clearing any earlier
                // answer.
                Set(value);

                if (value != null)
                    value.ReturnValue = null;
            }
        }


        public string UsageRightText
        {
            get { return Get<String>(); }
            set { Set(value); }
        }

        public void Init()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The resource is read into a buffer sized by stream.Length and decoded as UTF-8 into
            // UsageRightText.
            var stream = assembly.GetManifestResourceStream("cyriLia.Certificati.Droid.UsageRights.htm");
            byte[] rights = new byte[stream.Length];
            stream.Read(rights, 0, rights.Length);
            stream.Close();

            UsageRightText = Encoding.UTF8.GetString(rights);
        }

        public void Accept()
        {
            // The choice is saved before the listener is told and before navigating back; Deny
            // follows the same order with "denied".
            ApplicationController.Current.Settings.Set(Constants.Settings.UsageRights, "accepted");

			if (Callback != null) {
				Callback.ReturnValue = true;
			}

            var parameters = new Dictionary<String, object>();

            parameters.Add("usageRights", "accepted");

            ApplicationController.Current.NavigateBack(parameters);
        }

        public void Deny()
        {
            ApplicationController.Current.Settings.Set(Constants.Settings.UsageRights, "denied");

            if (Callback != null)
            {
                Callback.ReturnValue = false;
            }

            var parameters = new Dictionary<String, object>();
            parameters.Add("usageRights", "denied");
            ApplicationController.Current.NavigateBack(parameters);
        }
    }
}
