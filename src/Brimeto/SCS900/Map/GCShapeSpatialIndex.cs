/*
 * Map shapes sit in a quad tree, and each item holds a shape plus, for line pieces, one segment.
 * Items without a segment are read as points and items with one as polyline parts, and each query
 * filters the base Query by that test.
 */
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
	public class GCShapeSpatialIndex : GCQuadTree<GCShapeQuadTreeItem>, IGCSpatialIndex
	{
		internal class PolylineSegment : IGCPolylineSegment
		{
			public IGCSegment segment;

			public IGCPolyline line;

			public IGCSegment Segment => segment;

			public IGCPolyline Line => line;
		}

		public GCShapeSpatialIndex(NLExtents extent, double minNodeArea, int maxBucketSize)
			: base(extent, minNodeArea, maxBucketSize)
		{
		}

		public IEnumerable<IGCPoint> FindAllPoints(NLExtents extent)
		{
			foreach (GCShapeQuadTreeItem item in Query(extent, (GCShapeQuadTreeItem o) => o.SegmentObject == null))
			{
				yield return (IGCPoint)item.ShapeObject;
			}
		}

		public IEnumerable<IGCPoint> FindPoints(NLExtents extent)
		{
			foreach (IGCPoint item in FindAllPoints(extent))
			{
				if (!item.IsControlPoint() && !item.IsStakeoutPoint())
				{
					yield return item;
				}
			}
		}

		public IEnumerable<IGCPolyline> FindLines(NLExtents extent)
		{
			// A polyline stored as several segment items would match once per segment, so this
			// list, compared by reference, makes each polyline come out once.
			List<IGCShapeObject> found = new List<IGCShapeObject>();
			foreach (GCShapeQuadTreeItem item in Query(extent, (GCShapeQuadTreeItem o) => o.SegmentObject != null && !found.Exists((IGCShapeObject i) => i == o.ShapeObject)))
			{
				found.Add(item.ShapeObject);
				yield return (IGCPolyline)item.ShapeObject;
			}
		}

		public IEnumerable<IGCPolylineSegment> FindLineSegments(NLExtents extent)
		{
			foreach (GCShapeQuadTreeItem item in Query(extent, (GCShapeQuadTreeItem o) => o.SegmentObject != null))
			{
				// Each match gets its own wrapper, so one polyline can appear several times, once
				// per segment inside the extent.
				PolylineSegment segment = new PolylineSegment();
				segment.segment = item.SegmentObject;
				segment.line = (IGCPolyline)item.ShapeObject;
				yield return segment;
			}
		}
	}
}
