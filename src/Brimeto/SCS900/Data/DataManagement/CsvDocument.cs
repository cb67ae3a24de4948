namespace Brimeto.SCS900.Data.DataManagement
{
    public class CsvDocument
    {
        public string m_sFileName;
    }
}
