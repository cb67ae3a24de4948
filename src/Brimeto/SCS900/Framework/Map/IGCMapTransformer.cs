using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brimeto.Notelib;
using Brimeto.Notelib.Units;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Framework.Map
{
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
