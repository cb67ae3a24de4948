namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCUtilityRunPolyline
    {

    }
}
