namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Draws a batch of job updates at once.
    /// </summary>
    public interface IGCMapBatchedUpdateDrawing
    {

    }
}
