using System;
using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public class ArcClipper
    {
        public void ClipArcToBox(NLExtents box, NLLocation center, double radius, double startAngle, double endAngle, ArcDirection direction)
        {
            throw new NotImplementedException(); // GEN
        }
        public IEnumerable<ArcClipSolution> GetSolutions()
        {
            throw new NotImplementedException(); // GEN
        }
        public NLExtents GetArcExtent(NLLocation center, double radius, double startAngle, double endAngle, ArcDirection direction)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
