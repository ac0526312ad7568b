using System;

namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// Errors of the app whose message can be shown to the user as it is.
    /// </summary>
    public class CertificatiBaseException : Exception
    {
        public CertificatiBaseException(string message) : base(message)
        {
        }
    }
}
