namespace cyriLia.Certificati.Code.Data
{
    /// <summary>
    /// The app's databases: the read-only reference data copied from the assets, the synced and
    /// local data, and the certificates.
    /// </summary>
    public enum Databases
    {
        Base,
        AppData,
        ClinicalRecords
    }
}
