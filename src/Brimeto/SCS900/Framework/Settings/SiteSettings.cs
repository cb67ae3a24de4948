namespace Brimeto.SCS900.Framework.Settings
{
    /// <summary>
    /// The settings of the site the job belongs to. The program works in the site of the files
    /// it opens, so a site is always specified.
    /// </summary>
    public class SiteSettings
    {
        private static readonly SiteSettings s_instance = new SiteSettings();

        public static SiteSettings Instance
        {
            get { return s_instance; }
        }

        public bool IsSiteSpecified()
        {
            return true;
        }
    }
}
