using System;
using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Clips arcs to boxes. An arc runs about a center from a start azimuth to an end azimuth,
    /// clockwise (azimuth growing) or counter-clockwise; equal start and end make a whole circle,
    /// as NLMath.ConvertArcToPLine draws it.
    /// </summary>
    public class ArcClipper
    {
        private readonly List<ArcClipSolution> m_solutions = new List<ArcClipSolution>();

        #region Arc angles
        /// <summary>How far the arc turns from the start azimuth to reach the azimuth, in [0, 2π).</summary>
        internal static double Along(double startAngle, double azimuth, ArcDirection direction)
        {
            return NLMath.Mod2PI(direction == ArcDirection.Clockwise ? azimuth - startAngle : startAngle - azimuth);
        }

        /// <summary>How far the arc turns from start to end; 2π when they are the same.</summary>
        internal static double Sweep(double startAngle, double endAngle, ArcDirection direction)
        {
            double sweep = Along(startAngle, endAngle, direction);
            return NLMath.IsZeroDistance(sweep) ? 2.0 * Math.PI : sweep;
        }

        /// <summary>The azimuth reached after turning the angle from the start.</summary>
        internal static double AzimuthAt(double startAngle, double angle, ArcDirection direction)
        {
            return direction == ArcDirection.Clockwise ? startAngle + angle : startAngle - angle;
        }
        #endregion

        /// <summary>
        /// Keeps the parts of the arc inside the box, for GetSolutions. An arc wholly inside is
        /// kept as it is.
        /// </summary>
        public void ClipArcToBox(NLExtents box, NLLocation center, double radius, double startAngle, double endAngle, ArcDirection direction)
        {
            m_solutions.Clear();
            double sweep = Sweep(startAngle, endAngle, direction);

            // The arc is cut where its circle crosses the lines of the box's sides.
            List<double> crossings = new List<double>();
            foreach (double x in new[] { box.Left, box.Right })
            {
                double k = (x - center.x) / radius;
                if (Math.Abs(k) <= 1.0)
                {
                    crossings.Add(Math.Asin(k));
                    crossings.Add(Math.PI - Math.Asin(k));
                }
            }
            foreach (double y in new[] { box.Bottom, box.Top })
            {
                double k = (y - center.y) / radius;
                if (Math.Abs(k) <= 1.0)
                {
                    crossings.Add(Math.Acos(k));
                    crossings.Add(-Math.Acos(k));
                }
            }
            List<double> cuts = new List<double> { 0.0, sweep };
            foreach (double azimuth in crossings)
            {
                double along = Along(startAngle, azimuth, direction);
                if (along > 0.0 && along < sweep)
                    cuts.Add(along);
            }
            cuts.Sort();

            // Runs of neighbouring pieces whose middle is inside the box.
            List<double[]> runs = new List<double[]>();
            bool bPreviousInside = false;
            for (int i = 0; i + 1 < cuts.Count; i++)
            {
                NLLocation middle = center.Traverse2D(AzimuthAt(startAngle, (cuts[i] + cuts[i + 1]) / 2.0, direction), radius);
                bool bInside = box.IsPointWithinExtents(middle);
                if (bInside && bPreviousInside)
                    runs[runs.Count - 1][1] = cuts[i + 1];
                else if (bInside)
                    runs.Add(new[] { cuts[i], cuts[i + 1] });
                bPreviousInside = bInside;
            }

            if (runs.Count == 1 && runs[0][0] == 0.0 && runs[0][1] == sweep)
            {
                m_solutions.Add(new ArcClipSolution { StartAngle = startAngle, EndAngle = endAngle });
                return;
            }
            // On a whole circle the run through the start azimuth is one piece.
            if (runs.Count > 1 && sweep == 2.0 * Math.PI && runs[0][0] == 0.0 && runs[runs.Count - 1][1] == sweep)
            {
                runs[runs.Count - 1][1] = sweep + runs[0][1];
                runs.RemoveAt(0);
            }
            foreach (double[] run in runs)
            {
                m_solutions.Add(new ArcClipSolution
                {
                    StartAngle = NLMath.Mod2PI(AzimuthAt(startAngle, run[0], direction)),
                    EndAngle = NLMath.Mod2PI(AzimuthAt(startAngle, run[1], direction))
                });
            }
        }

        /// <summary>The pieces kept by the last ClipArcToBox, each turning the same way as the arc.</summary>
        public IEnumerable<ArcClipSolution> GetSolutions()
        {
            return m_solutions;
        }

        /// <summary>The extent of the arc: its end points and the compass extremes it passes.</summary>
        public NLExtents GetArcExtent(NLLocation center, double radius, double startAngle, double endAngle, ArcDirection direction)
        {
            NLExtents extent = new NLExtents();
            extent.AddPoint(center.Traverse2D(startAngle, radius));
            extent.AddPoint(center.Traverse2D(endAngle, radius));
            double sweep = Sweep(startAngle, endAngle, direction);
            for (int i = 0; i < 4; i++)
            {
                if (Along(startAngle, i * NLMath.PI_DIV_2, direction) <= sweep)
                    extent.AddPoint(center.Traverse2D(i * NLMath.PI_DIV_2, radius));
            }
            return extent;
        }
    }
}
