namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A utility run of the job.
    /// </summary>
    public interface IGCUtilityRunPolyline
    {

    }
}
