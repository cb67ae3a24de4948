using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>A straight segment of an inspection line; tangent segments get no marker.</summary>
    public class InspectionLineSegment : NLLineSegment
    {
        public InspectionLineSegment(NLLocation v1, NLLocation v2, bool bTangentSegment)
            : base(v1, v2)
        {
            IsTangentSegment = bTangentSegment;
        }

        public bool IsTangentSegment { get; private set; }
    }
}
