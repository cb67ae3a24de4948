namespace Brimeto.SCS900.Framework.Converter
{
    public static class FormatX
    {
        /// <summary>An elevation as a distance without unit.</summary>
        public static string FormatElevation(double z)
        {
            return Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.Distance).ToString(z).ToString();
        }
    }
}
