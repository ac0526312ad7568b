namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// The service refused the credentials.
    /// </summary>
    public class AuthorizationException : CertificatiBaseException
    {
        public AuthorizationException(string message) : base(message)
        {
        }
    }
}
