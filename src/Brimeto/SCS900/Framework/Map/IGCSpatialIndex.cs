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
    public interface IGCSpatialIndex
    {
        NLExtents Extent { get; }
        IEnumerable<IGCPolyline> FindLines(NLExtents extent);
        IEnumerable<IGCPoint> FindPoints(NLExtents extent);
    }
}
