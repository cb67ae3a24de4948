using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The cross-section of a design surface across an alignment at a station. Its polylines are
    /// the surface along the section line, in world locations; its plane maps a world location to
    /// section coordinates: x the offset from the centre line (positive right of the alignment),
    /// y the elevation. Its extents are in section coordinates.
    /// </summary>
    public class DesignXSection : IGCXSection, IGCXSectionPlane
    {
        /// <summary>The stations on each side of the section that give the alignment's direction there.</summary>
        private const double DirectionStep = 0.5;

        private readonly NLLocation m_centre;
        private readonly double m_dRightAzimuth;
        private readonly List<IGCPolyline> m_lines = new List<IGCPolyline>();
        private readonly NLExtents m_extents = new NLExtents();

        /// <summary>The section of the surface across the alignment at the station.</summary>
        public DesignXSection(SCS900Polyline alignment, double station, DesignSurface surface)
            : this(LocationAt(alignment, station), AzimuthAt(alignment, station), surface)
        {
        }

        /// <summary>The section of the surface through the centre, across an alignment running along the azimuth.</summary>
        internal DesignXSection(NLLocation centre, double alignmentAzimuth, DesignSurface surface)
        {
            m_dRightAzimuth = NLMath.Mod2PI(alignmentAzimuth + NLMath.PI_DIV_2);
            double elevation = NLConstants.MissingValue;
            surface.GetGradeFromSurface(centre, ref elevation);
            m_centre = new NLLocation(centre.x, centre.y, elevation);

            foreach (List<NLLocation> run in surface.GetSection(m_centre, m_dRightAzimuth))
            {
                List<IGCPoint> points = run.Select(l => (IGCPoint)new JobPoint(null, null, l, jobPointRecType.JD_PT_NONE, jobDataGroup.Invalid, null, null)).ToList();
                m_lines.Add(new JobPolyline(null, points, Color.Black, null));
                foreach (NLLocation location in run)
                {
                    NLLocation sectionLocation;
                    MapPointOntoXSection(location, out sectionLocation);
                    m_extents.AddPoint(sectionLocation);
                }
            }
        }

        public IGCXSectionPlane XSectionPlane
        {
            get { return this; }
        }

        /// <summary>The surface lines of the section (there is no filter to apply).</summary>
        public IEnumerable<IGCPolyline> GetPolylines(uint filter)
        {
            return m_lines;
        }

        /// <summary>The design surface is the base of the section: the same lines.</summary>
        public IEnumerable<IGCPolyline> GetBasePolylines(uint filter)
        {
            return m_lines;
        }

        public NLExtents GetFullXSectionExtents()
        {
            return new NLExtents(m_extents);
        }

        public NLExtents GetBaseXSectionExtent()
        {
            return new NLExtents(m_extents);
        }

        /// <summary>The alignment's location at the station, at the surface's elevation (missing off the surface).</summary>
        public NLLocation GetCenterLineLocation()
        {
            return m_centre;
        }

        /// <summary>The offset of the location from the centre along the section, and its elevation.</summary>
        public void MapPointOntoXSection(NLLocation location, out NLLocation result)
        {
            double offset = (location.x - m_centre.x) * Math.Sin(m_dRightAzimuth) + (location.y - m_centre.y) * Math.Cos(m_dRightAzimuth);
            result = new NLLocation(offset, location.z);
        }

        private static NLLocation LocationAt(SCS900Polyline alignment, double station)
        {
            NLLocation location = new NLLocation();
            double offset = 0;
            double direction = 0;
            alignment.Interpolate(station, ref location, ref offset, ref direction);
            return location;
        }

        /// <summary>The azimuth of the alignment at the station, from its locations a little before and after.</summary>
        private static double AzimuthAt(SCS900Polyline alignment, double station)
        {
            double before = Math.Max(alignment.StationOrigin, station - DirectionStep);
            double after = Math.Min(alignment.GetStationEnd(), station + DirectionStep);
            double azimuth;
            LocationAt(alignment, before).Inverse(LocationAt(alignment, after), out azimuth);
            return azimuth;
        }
    }
}
