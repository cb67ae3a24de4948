using Brimeto.SCS900.Framework.Data;
using Brimeto.Notelib;
namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// This class is used as an item in the quadtree that holds shape objects.
    /// It ties a shape object and its extents to a particular
    /// segment.  This is used to push segments and shapes into the quad
    /// tree.
    /// </summary>
    public class GCShapeQuadTreeItem : IGCExtents
    {
        /// <summary>
        /// Starts null, so a quadtree that reads the extents before one is assigned gets null; set
        /// Extent before inserting the item.
        /// </summary>
        protected NLExtents m_extents = null;
        public IGCSegment SegmentObject;
        public IGCShapeObject ShapeObject;

        /// <summary>
        /// Plain get and set on m_extents, with no copying or checking.
        /// </summary>
        public NLExtents Extent
        {
            get { return m_extents; }
            set { m_extents = value; }
        }

    } // end class GCShapeQuadTreeItem
} // end namespace Brimeto.SCS900.Map
