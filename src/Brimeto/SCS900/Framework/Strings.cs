namespace Brimeto.SCS900.Framework
{
    /// <summary>
    /// Fixed strings of the program that are not shown to the user.
    /// </summary>
    public static class Strings
    {
        /// <summary>Extension of a job file of locally measured GPS points.</summary>
        public const string ksLocalGPSExt = ".gps";
        /// <summary>Extension of a utility design file.</summary>
        public const string ksUtilityDesignExt = ".utl";
    }
}
