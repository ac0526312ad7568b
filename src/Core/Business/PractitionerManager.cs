/*
 * Returns the stored practitioner. When none is stored, it builds one from the account for the MEF
 * service and tries to save it, and it returns the built value even if saving throws.
 */
using System;
using cyriLia.Certificati.Core.Data;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati.Core.Business
{
    public class PractitionerManager
    {
        public Practitioner Read()
        {
            var practitioner = PractitionerDAL.Read();
            
            if(practitioner==null)
            {
                practitioner = Practitioner.LoadFromAccount(Context.Current.AccountFor(Constants.Slave.Account.MEFServiceName));
                try { PractitionerDAL.Save(practitioner); } catch(Exception){}
            }

            return practitioner;
        }
    }
}
