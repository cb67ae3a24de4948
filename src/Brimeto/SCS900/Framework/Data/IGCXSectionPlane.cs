using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The vertical plane of a cross-section.
    /// </summary>
    public interface IGCXSectionPlane
    {
        void MapPointOntoXSection(NLLocation location, out NLLocation result);
    }
}
