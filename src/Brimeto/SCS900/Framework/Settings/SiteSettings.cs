namespace Brimeto.SCS900.Framework.Settings
{
    /// <summary>
    /// The settings of the site the job belongs to. The program opens files, not a site.
    /// </summary>
    public class SiteSettings
    {
        private static readonly SiteSettings s_instance = new SiteSettings();

        public static SiteSettings Instance
        {
            get { return s_instance; }
        }

        /// <summary>False: no site is specified.</summary>
        public bool IsSiteSpecified()
        {
            return false;
        }
    }
}
