namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCLayer
    {
        string LayerName();
        bool Visible { set; }
    }
}
