using System;

namespace Brimeto.SCS900.Framework.Settings
{
    public class SiteSettings
    {
        public static SiteSettings Instance { get { throw new NotImplementedException(); } } // GEN
        public bool IsSiteSpecified()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
