using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A design surface: grades and contours of a triangle net.
    /// </summary>
    public interface IDesignSurface : IContourGenerator
    {
        string GetDesignName();
        bool GetGradeFromSurface(NLLocation location, ref double elevation);
        bool GetGradeFromSurface(NLLocation location, SurfaceOffsetType offsetType, double offset, ref double elevation);
        double GetMinimumContourInterval();
        bool IsLoaded();
        bool IsRoad();
    }
}
