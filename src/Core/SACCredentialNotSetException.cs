namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// The SAC credentials (user name, password and pincode) are not set.
    /// </summary>
    public class SACCredentialNotSetException : CertificatiBaseException
    {
        public SACCredentialNotSetException() : base("Credenziali SAC non impostate. Verificare le credenziali nelle impostazioni e riprovare")
        {
        }
    }
}
