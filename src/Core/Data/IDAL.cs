namespace cyriLia.Certificati.Code.Data
{
    /// <summary>
    /// Marks a data access class; its reads and writes are static and go through ConnectionProvider.
    /// </summary>
    public interface IDAL
    {
    }
}
