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

namespace Brimeto.SCS900.Framework.Data
{
    public interface IShapeObjectDB
    {
        IEnumerable<IGCPoint> GetAllPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetControlPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetStakeoutPoints(NLExtents extents);
        IEnumerable<IGCPolyline> GetPolylines();
        IEnumerable<IGCPolyline> GetPolylines(NLExtents extents);
        IEnumerable<IGCPolyline> SelectPolylines(double x, double y, double dSearchRadius, uint dwFilter);
        bool GetDesignElevation(IGCPoint point, ref double elevation);
        void SetDesignElevation(IGCPoint point, double elevation);
        int GetDesignElevationCacheCount();
        void UpdateDesignElevations();
        IDesignSurface GetDesignSurface();
        IDesignSurface GetSecondDesignSurface();
        IGCAlignment GetWorkingAlignment();
        NLExtents GetExtent();
        NLExtents GetExtentWithoutCheckPoints();
        NLExtents GetFullExtent();
        IGCPoint GetLastStakeoutPointForDesignPoint(IGCPoint point);
        int GetStakeoutPointCountForDesignPoint(IGCPoint point);
        IEnumerable<IGCPoint> GetStakeoutPointsForDesignPoint(IGCPoint point);
        int GetResourceLockId();
        bool IsChangingPoint(IGCPoint point);
    }
}
