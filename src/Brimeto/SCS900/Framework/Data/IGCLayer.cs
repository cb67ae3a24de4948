namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A layer of job shapes; hiding it hides its shapes.
    /// </summary>
    public interface IGCLayer
    {
        string LayerName();
        bool Visible { set; }
    }
}
