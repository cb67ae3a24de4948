namespace Brimeto.SCS900.Framework.Map
{
    public interface IGCXSectionMap
    {

    }
}
