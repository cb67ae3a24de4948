using System.Collections.Generic;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Map to support XSection view of GCMap
    /// </summary>
    public class GCXSectionMap : GCMap, IGCXSectionMap
    {
        /// <summary>
        /// Created in Initialize and disposed in Unintialize, so the setters and GetMapExtents are
        /// only valid between those two calls.
        /// </summary>
        protected MapDrawXSectionTask m_DrawXSectionTask;

        /// <summary>
        /// Provide ViewMode information
        /// </summary>
        public override eMapViewMode MapMode
        {
            get { return eMapViewMode.XSection; }
        }

        /// <summary>
        /// Set XSection data
        /// </summary>
        /// <param name="xSection"></param>
        public void SetXSection(IGCXSection xSection)
        {
            m_DrawXSectionTask.SetXSection(xSection);
        }

        /// <summary>
        /// Set Alignment Graphic shape
        /// </summary>
        /// <param name="polySeg"></param>
        public void SetAlignmentShape(SCS900Polyline polySeg)
        {
            m_DrawXSectionTask.SetAlignmentShape(polySeg);
        }

        /// <summary>
        /// Get Operation of GeoObjects from GDB
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IGCMapInputHandler> GetMapOperations()
        {
            return _graphicDrawer.InputHandlers;
        }
        
        /// <summary>
        /// Register operations into map
        /// </summary>
        /// <param name="drawOperations"></param>
        public void AddDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
        {
            // The drawer comes from the base map and may be absent, so adding or removing
            // operations is then silently skipped.
            if (_graphicDrawer != null)
            {
                _graphicDrawer.AddDrawingOperations(drawOperations);
            }
        }

        /// <summary>
        /// Remove operations from map
        /// </summary>
        /// <param name="drawOperations"></param>
        public void RemoveDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
        {
            if (_graphicDrawer != null)
            {
                _graphicDrawer.RemoveDrawingOperations(drawOperations);
            }
        }

        /// <summary>
        /// Set tangeng point after do alignment cross-section
        /// </summary>
        /// <param name="tangentPoints"></param>
        public void SetAlignmentTangentPoints(Dictionary<StationPoint, AlignmentPointType> tangentPoints)
        {
            m_DrawXSectionTask.SetAlignmentTangentPoints(tangentPoints);
        }

        /// <summary>
        /// Initialize when view is opened
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The task must exist before it is inserted and registered, since every setter on this
            // map forwards to it.
            m_DrawXSectionTask = new MapDrawXSectionTask();
            m_MapMainTask.InsertTask(m_DrawXSectionTask, null);
            // Registered with the hint manager here and unregistered on close, so each Initialize
            // needs a matching Unintialize.
            BlueBerryHintManager.GetInstance().RegisterTask(m_DrawXSectionTask);
        }

        /// <summary>
        /// Do the resource allocation when view is close
        /// </summary>
        public override void Unintialize()
        {
            // Unregistration runs before Dispose and the base teardown, the reverse of Initialize.
            BlueBerryHintManager.GetInstance().UnregisterTask(m_DrawXSectionTask);
            m_DrawXSectionTask.Dispose();
            base.Unintialize();
        }

        /// <summary>
        /// Union of temporary data, the full cross-section and the alignment shape; either of the
        /// last two is skipped when not set.
        /// </summary>
        public override NLExtents GetMapExtents()
        {
            var result = new NLExtents();

            //Add TemporaryDB Extents
            m_MapTemporaryDB.UpdateExtents(result);

            var xsec = m_DrawXSectionTask.GetXSection();
            if (xsec != null)
                result.UnionExtents(xsec.GetFullXSectionExtents());

            var shape = m_DrawXSectionTask.GetAlignmentShape();
            if (shape != null)
                result.UnionExtents(shape.GetExtents());

            //Make sure its not 0 size
            if (result.Width == 0)
                //Give it a wide enough width for legends
                result.InflateExtents(10, 0);
            // A flat section of zero height would give a degenerate extent, so it is inflated
            // vertically; with nothing set at all, both inflations apply.
            if (result.Height == 0)
                result.InflateExtents(0, 10);

            return result;
        }
    }
}
