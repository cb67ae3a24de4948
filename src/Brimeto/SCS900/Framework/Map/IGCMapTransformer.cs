/*
 * Declares what a map transformer offers: conversions between world, view and device points, each
 * returning a bool and giving the converted point through an out parameter. It also covers
 * rotation state, the view rectangle and extents, line clipping in world and device terms, a
 * visibility test for extents, a buffer in world and device units, and a copy through Clone.
 */
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Converts between world, view and device coordinates of a map.
    /// </summary>
    public interface IGCMapTransformer
    {
        bool IsRotating();
        double GetRotationAngle();
        void SetRotation(bool bRotation);
        bool WorldToView(NLLocation sourceLoc, out NLLocation targetLoc);
        bool WorldToDevice(NLLocation sourceLoc, out Point targetLoc);
        bool ViewToDevice(NLLocation sourceLoc, out Point targetLoc);
        bool DeviceToWorld(Point sourceLoc, out NLLocation targetLoc);
        bool DeviceToView(Point sourceLoc, out NLLocation targetLoc);
        void GetViewRect(out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY);
        NLExtents GetClipRect();
        NLExtents GetViewExtent();
        bool WorldToDeviceLineX(NLLocation location1, NLLocation location2, out Point point1, out Point point2, bool bClip);
        bool ClipWorldLine(NLLocation location1, NLLocation location2, out NLLocation outputLocation1, out NLLocation outputLocation2);
        bool IsInView(NLExtents extents);
        IGCMapTransformer Clone();
        double GetBuffer();
        int GetBufferDeviceX();
        int GetBufferDeviceY();
    }
}
