/*
 * Adds a polyline's segments and style to IMapObject; MapPolyline implements it with a fixed
 * black, one-pixel, unselected style.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A polyline map object.
    /// </summary>
    public interface IMapPolyLine : IMapObject
    {
        Color Color { get; }
        bool DrawArrowsFlag { get; }
        IEnumerable<IMapSegment> GetSegments();
        int LineWidth { get; }
        bool SelectFlag { get; }
    }
}
