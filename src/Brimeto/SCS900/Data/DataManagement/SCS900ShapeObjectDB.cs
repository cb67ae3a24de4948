using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.WorkflowArgs;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The job database: the points, measured lines and layers of the job file, the design
    /// surfaces and the design elevations of the points. Instance is the database the program
    /// hands to the map (MainMapClass.SetShapeObjectDB).
    /// </summary>
    public class SCS900ShapeObjectDB : IShapeObjectDB
    {
        #region Constants
        /// <summary>The resource the map's tasks lock while they read or write the job.</summary>
        private const int JobResourceLockId = 1;

        /// <summary>The SelectPolylines filter bit of the DXF lines, which the map selects itself.</summary>
        private const uint DxfLineFilter = 16;

        private static readonly Color MeasuredLineColor = Color.Blue;
        #endregion

        #region Data members
        private static readonly SCS900ShapeObjectDB s_instance = new SCS900ShapeObjectDB();

        private List<JobPoint> m_points = new List<JobPoint>();
        private List<JobPolyline> m_lines = new List<JobPolyline>();
        private readonly Dictionary<IGCPoint, double> m_designElevations = new Dictionary<IGCPoint, double>();
        private readonly InspectionDataManager m_inspectionDataManager = new InspectionDataManager();
        private IDesignSurface m_designSurface = DesignSurface.Unloaded;
        private IDesignSurface m_secondSurface = DesignSurface.Unloaded;
        #endregion

        internal SCS900ShapeObjectDB()
        {
        }

        public static SCS900ShapeObjectDB Instance
        {
            get { return s_instance; }
        }

        /// <summary>The inspection data of the job: a job file has none.</summary>
        public InspectionDataManager InspectionDataManager
        {
            get { return m_inspectionDataManager; }
        }

        #region Loading
        /// <summary>
        /// Loads the job file in place of the job loaded before. It is CSV, a point a line:
        /// Name,Code,East,North,Elevation[,Type[,Layer[,Line]]], Type Measured (the default),
        /// Control or Stakeout; the points with the same Line form a measured line in file order.
        /// A line of the file that cannot be read is skipped, and told of in the returned list.
        /// </summary>
        public List<string> LoadJob(string fileName)
        {
            List<string> messages = new List<string>();
            CsvDocument document = new CsvDocument { m_sFileName = fileName };
            Dictionary<string, JobLayer> layers = new Dictionary<string, JobLayer>();
            List<JobPoint> points = new List<JobPoint>();
            List<string> lineNames = new List<string>();
            Dictionary<string, List<IGCPoint>> linePoints = new Dictionary<string, List<IGCPoint>>();

            string[] fileLines = File.ReadAllLines(fileName);
            for (int i = 0; i < fileLines.Length; i++)
            {
                if (fileLines[i].Trim().Length == 0)
                    continue;

                string[] fields = fileLines[i].Split(',').Select(f => f.Trim()).ToArray();
                string error;
                JobPoint point = ReadPoint(fields, document, layers, out error);
                if (point == null)
                {
                    messages.Add(string.Format("{0}, line {1}: {2}", Path.GetFileName(fileName), i + 1, error));
                    continue;
                }
                points.Add(point);

                string lineName = fields.Length > 7 ? fields[7] : "";
                if (lineName.Length > 0)
                {
                    if (!linePoints.ContainsKey(lineName))
                    {
                        lineNames.Add(lineName);
                        linePoints[lineName] = new List<IGCPoint>();
                    }
                    linePoints[lineName].Add(point);
                }
            }

            List<JobPolyline> lines = new List<JobPolyline>();
            foreach (string lineName in lineNames)
            {
                List<IGCPoint> line = linePoints[lineName];
                if (line.Count > 1)
                    lines.Add(new JobPolyline(lineName, line, MeasuredLineColor, (JobLayer)line[0].GetLayer()));
            }

            m_points = points;
            m_lines = lines;
            lock (m_designElevations)
            {
                m_designElevations.Clear();
            }
            return messages;
        }

        /// <summary>
        /// Sets the design surface (null when the program has none) and the second surface (null
        /// stands for a surface that is not loaded).
        /// </summary>
        public void SetDesignSurfaces(IDesignSurface designSurface, IDesignSurface secondSurface)
        {
            m_designSurface = designSurface;
            m_secondSurface = secondSurface ?? DesignSurface.Unloaded;
        }

        private static JobPoint ReadPoint(string[] fields, CsvDocument document, Dictionary<string, JobLayer> layers, out string error)
        {
            error = null;
            if (fields.Length < 5 || fields.Length > 8)
            {
                error = "expected Name,Code,East,North,Elevation[,Type[,Layer[,Line]]]";
                return null;
            }

            double east, north, elevation;
            if (!double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out east)
                || !double.TryParse(fields[3], NumberStyles.Float, CultureInfo.InvariantCulture, out north)
                || !double.TryParse(fields[4], NumberStyles.Float, CultureInfo.InvariantCulture, out elevation))
            {
                error = "East, North and Elevation must be numbers";
                return null;
            }

            string type = fields.Length > 5 ? fields[5] : "";
            jobPointRecType recordType;
            jobDataGroup dataGroup;
            if (type.Length == 0 || string.Equals(type, "Measured", StringComparison.OrdinalIgnoreCase))
            {
                recordType = jobPointRecType.Shot_Point;
                dataGroup = jobDataGroup.jobMeasuredPoint;
            }
            else if (string.Equals(type, "Control", StringComparison.OrdinalIgnoreCase))
            {
                recordType = jobPointRecType.Control;
                dataGroup = jobDataGroup.JD_UNKNOWN;
            }
            else if (string.Equals(type, "Stakeout", StringComparison.OrdinalIgnoreCase))
            {
                recordType = jobPointRecType.JD_PT_STAKE_IO;
                dataGroup = jobDataGroup.JD_DG_STAKE_IO;
            }
            else
            {
                error = "unknown point type '" + type + "' (Measured, Control or Stakeout)";
                return null;
            }

            string layerName = fields.Length > 6 ? fields[6] : "";
            JobLayer layer = null;
            if (layerName.Length > 0 && !layers.TryGetValue(layerName, out layer))
            {
                layer = new JobLayer(layerName);
                layers[layerName] = layer;
            }

            return new JobPoint(fields[0], fields[1], new NLLocation(east, north, elevation), recordType, dataGroup, layer, document);
        }
        #endregion

        #region Points and lines
        public IEnumerable<IGCPoint> GetAllPoints(NLExtents extents)
        {
            return PointsWithin(extents, p => true);
        }

        /// <summary>The job points that are neither control nor stakeout points.</summary>
        public IEnumerable<IGCPoint> GetPoints(NLExtents extents)
        {
            return PointsWithin(extents, p => !p.IsControlPoint() && !p.IsStakeoutPoint());
        }

        public IEnumerable<IGCPoint> GetControlPoints(NLExtents extents)
        {
            return PointsWithin(extents, p => p.IsControlPoint());
        }

        public IEnumerable<IGCPoint> GetStakeoutPoints(NLExtents extents)
        {
            return PointsWithin(extents, p => p.IsStakeoutPoint());
        }

        /// <summary>The points that match, within the extent; an empty extent stands for all.</summary>
        private IEnumerable<IGCPoint> PointsWithin(NLExtents extents, Predicate<JobPoint> match)
        {
            bool all = extents == null || extents.IsEmpty();
            return m_points.Where(p => match(p) && (all || extents.IsPointWithinExtents(p.Location))).Cast<IGCPoint>();
        }

        public IEnumerable<IGCPolyline> GetPolylines()
        {
            return m_lines.Cast<IGCPolyline>();
        }

        /// <summary>The lines that reach into the extent; an empty extent stands for all.</summary>
        public IEnumerable<IGCPolyline> GetPolylines(NLExtents extents)
        {
            bool all = extents == null || extents.IsEmpty();
            return m_lines.Where(l => all || extents.IsIntersectWith(l.Boundary)).Cast<IGCPolyline>();
        }

        /// <summary>
        /// The visible lines that pass within the radius of (x, y). The job's lines answer any filter
        /// with a bit other than the DXF lines' one.
        /// </summary>
        public IEnumerable<IGCPolyline> SelectPolylines(double x, double y, double dSearchRadius, uint dwFilter)
        {
            if ((dwFilter & ~DxfLineFilter) == 0)
                return Enumerable.Empty<IGCPolyline>();
            NLLocation location = new NLLocation(x, y);
            return m_lines.Where(l => l.IsVisible() && l.DistanceTo(location) <= dSearchRadius).Cast<IGCPolyline>();
        }

        /// <summary>The extent of all the job's points (a job file has no check points).</summary>
        public NLExtents GetFullExtent()
        {
            NLExtents extents = new NLExtents();
            foreach (JobPoint point in m_points)
                extents.AddPoint(point.Location);
            return extents;
        }

        public NLExtents GetExtent()
        {
            return GetFullExtent();
        }

        public NLExtents GetExtentWithoutCheckPoints()
        {
            return GetFullExtent();
        }
        #endregion

        #region Design elevations
        public bool GetDesignElevation(IGCPoint point, ref double elevation)
        {
            lock (m_designElevations)
            {
                double value;
                if (!m_designElevations.TryGetValue(point, out value))
                    return false;
                elevation = value;
                return true;
            }
        }

        public void SetDesignElevation(IGCPoint point, double elevation)
        {
            lock (m_designElevations)
            {
                m_designElevations[point] = elevation;
            }
        }

        public int GetDesignElevationCacheCount()
        {
            lock (m_designElevations)
            {
                return m_designElevations.Count;
            }
        }

        /// <summary>
        /// Computes the design elevation of every point anew: from the second surface with its
        /// offset when that is loaded, else from the design surface, as the map does for a point.
        /// </summary>
        public void UpdateDesignElevations()
        {
            Dictionary<IGCPoint, double> elevations = new Dictionary<IGCPoint, double>();
            bool useSecond = m_secondSurface.IsLoaded();
            IDesignSurface surface = useSecond ? m_secondSurface : m_designSurface;
            if (surface != null && surface.IsLoaded())
            {
                SurfaceOffsetType offsetType = (SurfaceOffsetType)MeasurementSettingWorkflowArgs.SecondSurfaceOffsetType.IntValue;
                double offset = MeasurementSettingWorkflowArgs.SecondSurfaceOffset.DoubleValue;
                foreach (JobPoint point in m_points)
                {
                    double elevation = NLConstants.MissingValue;
                    bool found = useSecond ? surface.GetGradeFromSurface(point.Location, offsetType, offset, ref elevation)
                                           : surface.GetGradeFromSurface(point.Location, ref elevation);
                    if (found)
                        elevations[point] = elevation;
                }
            }

            lock (m_designElevations)
            {
                m_designElevations.Clear();
                foreach (KeyValuePair<IGCPoint, double> pair in elevations)
                    m_designElevations[pair.Key] = pair.Value;
            }
        }

        public IDesignSurface GetDesignSurface()
        {
            return m_designSurface;
        }

        public IDesignSurface GetSecondDesignSurface()
        {
            return m_secondSurface;
        }

        /// <summary>None: a job file sets no working alignment, and no road surface asks for one.</summary>
        public IGCAlignment GetWorkingAlignment()
        {
            return null;
        }
        #endregion

        #region Stakeout and editing
        /// <summary>A job file relates no stakeout points to design points.</summary>
        public IEnumerable<IGCPoint> GetStakeoutPointsForDesignPoint(IGCPoint point)
        {
            return Enumerable.Empty<IGCPoint>();
        }

        public int GetStakeoutPointCountForDesignPoint(IGCPoint point)
        {
            return 0;
        }

        public IGCPoint GetLastStakeoutPointForDesignPoint(IGCPoint point)
        {
            return null;
        }

        /// <summary>No point of the job is being edited.</summary>
        public bool IsChangingPoint(IGCPoint point)
        {
            return false;
        }

        public int GetResourceLockId()
        {
            return JobResourceLockId;
        }
        #endregion
    }
}
