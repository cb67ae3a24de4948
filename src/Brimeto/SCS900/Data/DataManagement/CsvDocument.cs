namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The job file a job point was read from.
    /// </summary>
    public class CsvDocument
    {
        public string m_sFileName;
    }
}
