namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A utility line of the job.
    /// </summary>
    public interface IGCUtilityLinePolyline
    {

    }
}
