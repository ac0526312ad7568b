namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// The access to the service was revoked for this user.
    /// </summary>
    public class AccessRevokedException : CertificatiBaseException
    {
        public AccessRevokedException() : base("L'accesso al servizio è stato revocato")
        {
        }
    }
}
