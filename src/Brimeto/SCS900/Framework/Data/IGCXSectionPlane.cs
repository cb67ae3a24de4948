using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCXSectionPlane
    {
        void MapPointOntoXSection(NLLocation location, out NLLocation result);
    }
}
