/*
 * Coordinates four map views (plan, cross-section, vertical profile and flattened) by fanning each
 * call out to the matching instances, and holds the shared colour palette and language-dependent
 * labels the drawing code reads. Initialize must run first: it sets Application, loads the shared
 * fonts before each map initializes, registers the layer-name provider and subscribes to language
 * changes. Unintialize reverses this by unsubscribing, cancelling and uninitializing each map,
 * then disposing the fonts. Colours are plain fields that SetMapColor and GetMapColor route by
 * type, and the many alias properties read them live, so a change shows on the next read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework.WorkflowArgs;

namespace Brimeto.SCS900.Map
{
    public class GCMapManager : IGCMapManager
    {
        #region IGCMapManager interfaces

        /// <summary>
        /// Null until Initialize runs; Unintialize dereferences it, so calling that first throws
        /// NullReferenceException.
        /// </summary>
        public IApplication Application
        {
            get; private set;
        }

        /// <summary>
        /// Write-only; it assigns a static on MapDrawJobPointOperation, so the font provider is
        /// shared beyond this instance.
        /// </summary>
        public Func<Font> GetMapTextFontFunc
        {
            set
            {
                MapDrawJobPointOperation.GetMapTextFontFunc = value;
            }
        }

        protected GCPlanMap _planMap = new GCPlanMap();
        protected GCXSectionMap _xsectionMap = new GCXSectionMap();
        protected GCVProfileMap _vprofileMap = new GCVProfileMap();
        protected GCFlattenedMap _flattenedMap = new GCFlattenedMap();

        /// <summary>
        /// Default palette; SetMapColor overwrites these in place and every alias property below
        /// reads them at call time.
        /// </summary>
        internal Color WhiteColor = Color.White;
        internal Color RedColor = Color.Red;
        internal Color ShadeRed195 = Color.FromArgb(195, 0, 0);
        internal Color ShadeRed155 = Color.FromArgb(155, 0, 0);
        internal Color ShadeRed105 = Color.FromArgb(105, 0, 0);
        internal Color BlueColor = Color.Blue;
        internal Color ShadeBlue104 = Color.FromArgb(0, 104, 194);
        internal Color ShadeBlue87 = Color.FromArgb(0, 87, 153);
        internal Color ShadeBlue67 = Color.FromArgb(0, 67, 104);
        internal Color CrimsonColor = Color.Crimson;
        internal Color DarkRedColor = Color.DarkRed;
        internal Color DarkCyanColor = Color.DarkCyan;

        /// <summary>
        /// Builds a new array on each access, always in the order plan, cross-section, vertical
        /// profile, flattened, which fixes the order in which broadcasts reach the maps.
        /// </summary>
        private IGCMap[] MapInstanceArray
        {
            get
            {
                return new IGCMap[] { _planMap, _xsectionMap, _vprofileMap, _flattenedMap };
            }
        }

        public void CancelAllDrawing()
        {
            foreach (IGCMap map in MapInstanceArray)
            {
                map.CancelDrawing();
            }
        }

        public IGCAlignmentBasedMap GetFlattenedMap()
        {
            return _flattenedMap;
        }

        public IGCAlignmentBasedMap GetPlanMap()
        {
            return _planMap;
        }

        public IGCXSectionMap GetXSectionMap()
        {
            return _xsectionMap;
        }

        public IGCMap GetVProfileMap()
        {
            return _vprofileMap;
        }

        /// <summary>
        /// Only three modes are matched explicitly; any other value, including a flattened mode,
        /// falls to the default and returns the flattened map.
        /// </summary>
        public IGCMap GetMap(eMapViewMode mapViewMode)
        {
            switch (mapViewMode)
            {
                case eMapViewMode.PlanView:
                    return _planMap;

                case eMapViewMode.XSectionView:
                    return _xsectionMap;

                case eMapViewMode.VProfileView:
                    return _vprofileMap;

                default:
                    return _flattenedMap;
            }
        }

        /// <summary>
        /// Only the plan and flattened maps take a coverage size; each keeps its current coverage
        /// type and only the size changes.
        /// </summary>
        public void SetCoverageSize(double dCoverageSize)
        {
            _planMap.SetCoverageMap(_planMap.GetCoverageType(), dCoverageSize, false);
            _flattenedMap.SetCoverageMap(_flattenedMap.GetCoverageType(), dCoverageSize, false);
        }

        /// <summary>
        /// The two alignment-based maps redraw with the refreshed coverage, while cross-section and
        /// profile have no coverage and get a plain Redraw.
        /// </summary>
        public void RedrawAllWithUpdatedCoverageMap()
        {
            _planMap.RedrawWithUpdatedCoverageMap();
            _xsectionMap.Redraw();
            _vprofileMap.Redraw();
            _flattenedMap.RedrawWithUpdatedCoverageMap();
        }

        public void RedrawAll()
        {
            foreach (IGCMap map in MapInstanceArray)
            {
                map.Redraw();
            }
        }

        public void SetWindowControl(IGCUIControl mapControl, int width, int height)
        {
            foreach (IGCMap map in MapInstanceArray)
            {
                map.SetWindowControl(mapControl, width, height);
            }
        }

        public void Initialize(IApplication application)
        {
            Application = application;
            {
                GCMapBasicDrawer.InitializeFonts();
                // Iterates as GCMap rather than IGCMap because Initialize, Unintialize and
                // ResetBuffer are called on the concrete class.
                foreach (GCMap map in MapInstanceArray)
                {
                    map.Initialize();
                }

				// Lets MapOptionArgs pull the current layer list on demand through GetLayerNames
				// instead of being handed a snapshot.
				MapOptionArgs.SetGetLayerNamesMethod (GetLayerNames);

                this.Application.LanguageController.ActiveDisplayLanguageChangedPass1 += OnLanguageChanged;
                // Fills the labels once at start so ELEVATION_FORMAT and the others are usable
                // before any language change fires.
                UpdateLanguageDependantColumnHeadings();
            }
        }

        public void Unintialize()
        {
            Application.LanguageController.ActiveDisplayLanguageChangedPass1 -= OnLanguageChanged;

            foreach (GCMap map in MapInstanceArray)
            {
                // Drawing is cancelled before each map is uninitialized, so no draw job keeps
                // running against a torn-down map.
                map.CancelDrawing();
                map.Unintialize();
            }
            // Fonts are disposed last, after every map that draws with them has been
            // uninitialized.
            GCMapBasicDrawer.DisposeFonts();
        }


        internal string ElevationLabel { get; private set; }
        internal string CutLabel { get; private set; }
        internal string FillLabel { get; private set; }

		/// <summary>
		/// Each label is the localized caption wrapped by ValueLabelWithValueFormat with a
		/// fixed-text value, and the *_FORMAT properties append their placeholder to it.
		/// </summary>
		void UpdateLanguageDependantColumnHeadings()
        {
            ElevationLabel = SCS900Strings.ValueLabelWithValueFormat(SCS900Strings.Lbl_MapElevation, NLSmartString.FromFixedText(@"")).ToString();
			CutLabel = SCS900Strings.ValueLabelWithValueFormat(SCS900Strings.Lbl_Cut_Abbr, NLSmartString.FromFixedText(@"")).ToString();
			FillLabel = SCS900Strings.ValueLabelWithValueFormat(SCS900Strings.Lbl_Fill_Abbr, NLSmartString.FromFixedText(@"")).ToString();
        }

        /// <summary>
        /// Handled in pass 1 of the language change so the labels are already current for anything
        /// that reads them later in the same change.
        /// </summary>
        void OnLanguageChanged(object sender, ILanguageChangedArgs ev_args)
        {
            UpdateLanguageDependantColumnHeadings();
        }

        public void ResetBuffer()
        {
            foreach (GCMap map in MapInstanceArray)
            {
                map.ResetBuffer();
            }

        }

        /// <summary>
        /// Collects distinct layer names from DXF layers on the plan and flattened maps, then from
        /// the points and polylines in the shape database. Names keep first-seen order, and a
        /// duplicate is skipped by a linear Exists scan of the list.
        /// </summary>
        List<string> GetLayerNames()
        {
            List<string> layerNames = new List<string>();

			// Reads the maps through MainMapClass.theMaps rather than this instance's fields; the
			// cast to GCAlignmentBasedMap throws if that map has another type.
			GCAlignmentBasedMap pCMap = (GCAlignmentBasedMap)MainMapClass.theMaps.GetPlanMap ();
			if (pCMap != null)
			{
				foreach (SCS900DxfUnmanaged.NativeDxfLayer dxfLayer in pCMap.GetDxfLayers ())
				{
					if (!layerNames.Exists (el => el == dxfLayer.LayerName ())) {
						layerNames.Add (dxfLayer.LayerName ());
					}
				}
			}
			pCMap = (GCAlignmentBasedMap)MainMapClass.theMaps.GetFlattenedMap ();
			if (pCMap != null)
			{
				foreach (SCS900DxfUnmanaged.NativeDxfLayer dxfLayer in pCMap.GetDxfLayers ())
				{
					if (!layerNames.Exists (el => el == dxfLayer.LayerName ())) {
						layerNames.Add (dxfLayer.LayerName ());
					}
				}
			}

			// Passes a new default NLExtents to GetAllPoints and GetPolylines; objects whose
			// GetLayer returns null add no name.
			foreach (Brimeto.SCS900.Framework.Data.IGCPoint shapeObject in MainMapClass.theShapeObjectDB.GetAllPoints (new Brimeto.Notelib.NLExtents()))
			{
				if (shapeObject.GetLayer () != null) {
					if (!layerNames.Exists (el => el == shapeObject.GetLayer ().LayerName ()))
						layerNames.Add (shapeObject.GetLayer ().LayerName ());
				}
			}

			foreach (Brimeto.SCS900.Framework.Data.IGCPolyline shapeObject in MainMapClass.theShapeObjectDB.GetPolylines (new Brimeto.Notelib.NLExtents()))
			{
				if (shapeObject.GetLayer () != null) {
					if (!layerNames.Exists (el => el == shapeObject.GetLayer ().LayerName ()))
						layerNames.Add (shapeObject.GetLayer ().LayerName ());
				}
			}

            return layerNames;
        }


        #endregion

        #region IGCViewSynchronizer interfaces
        public void SetViewInGeodeticCoord(PlaneToGeoDelegate plane2geoFunc, GeoToPlaneDelegate geo2planeFunc)
        {
            _planMap.SetViewInGeodeticCoord(plane2geoFunc, geo2planeFunc);
        }

        /// <summary>
        /// Returns true as soon as any map reports drawing, checking in array order; false only
        /// when none is.
        /// </summary>
        public bool IsDrawing()
        {
            foreach (IGCMap map in MapInstanceArray)
            {
                if (map.IsDrawing())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing when neither alignment-based map is active.
        /// </summary>
        public void Rotate(double dAngle, Brimeto.Notelib.NLLocation locCenter)
        {
            var alignMap = GetCurrentAlignmentMap();
            if (alignMap != null)
            {
                alignMap.Rotate(dAngle, locCenter, false);
            }
        }
        #endregion

        #region Current alignment map
        /// <summary>
        /// When both are active the plan map wins; returns null when neither is, so callers must
        /// check.
        /// </summary>
        public IGCAlignmentBasedMap GetCurrentAlignmentMap()
        {
            if (_planMap.Active)
                return _planMap;
            if (_flattenedMap.Active)
                return _flattenedMap;
            return null;
        }
        #endregion

        public void ClearSurfaceView()
        {
            var alignMap = GetCurrentAlignmentMap();
            if (alignMap != null)
            {
                alignMap.ClearSurfaceInView();
            }
        }

        public void UpdateDesignElevations()
        {
            MainMapClass.theShapeObjectDB.UpdateDesignElevations();
        }

        #region Main map colours
        /// <summary>
        /// Each enum value maps to exactly one field; an unlisted value throws
        /// ArgumentOutOfRangeException and changes no field.
        /// </summary>
        public void SetMapColor(GCMapColorTypes type, Color color)
        {
            switch (type)
            {
                case GCMapColorTypes.Background:
                    WhiteColor = color;
                    break;

                case GCMapColorTypes.SelectableDrawElement:
                    RedColor = color;
                    break;

                case GCMapColorTypes.DesignCutPoint:
                    ShadeRed195 = color;
                    break;

                case GCMapColorTypes.DesignCutLine:
                    ShadeRed155 = color;
                    break;

                case GCMapColorTypes.DesignCutPolygon:
                    ShadeRed105 = color;
                    break;

                case GCMapColorTypes.DesignFillPoint:
                    BlueColor = color;
                    break;

                case GCMapColorTypes.DesignFillLine:
                    ShadeBlue104 = color;
                    break;

                case GCMapColorTypes.DesignFillPolygon:
                    ShadeBlue87 = color;
                    break;

                case GCMapColorTypes.DesignStationPlaneOrFillPoint:
                    ShadeBlue67 = color;
                    break;

                case GCMapColorTypes.PreviewDesign:
                    CrimsonColor = color;
                    break;

                case GCMapColorTypes.ObsoleteDesign:
                    DarkRedColor = color;
                    break;
				
                default:
                    throw new ArgumentOutOfRangeException();
             }
        }

        /// <summary>
        /// Mirrors SetMapColor case for case, so a colour stored under a type reads back under the
        /// same type.
        /// </summary>
        public Color GetMapColor(GCMapColorTypes type)
        {
            switch (type)
            {
                case GCMapColorTypes.Background:
                    return WhiteColor;

                case GCMapColorTypes.SelectableDrawElement:
                    return RedColor;

                case GCMapColorTypes.DesignCutPoint:
                    return ShadeRed195;

                case GCMapColorTypes.DesignCutLine:
                    return ShadeRed155;

                case GCMapColorTypes.DesignCutPolygon:
                    return ShadeRed105;

                case GCMapColorTypes.DesignFillPoint:
                    return BlueColor;

                case GCMapColorTypes.DesignFillLine:
                    return ShadeBlue104;

                case GCMapColorTypes.DesignFillPolygon:
                    return ShadeBlue87;

                case GCMapColorTypes.DesignStationPlaneOrFillPoint:
                    return ShadeBlue67;

                case GCMapColorTypes.PreviewDesign:
                    return CrimsonColor;

                case GCMapColorTypes.ObsoleteDesign:
                    return DarkRedColor;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region Colours and formats of the drawing tasks
        /// <summary>
        /// All eight background aliases read the single WhiteColor field, so setting Background
        /// changes every one of them.
        /// </summary>
        public Color BG_COLOR { get { return WhiteColor; } }
        public Color BackgroundColor { get { return WhiteColor; } }
        public Color MapBackground { get { return WhiteColor; } }
        public Color ColorFromMapTemplateBGColor { get { return WhiteColor; } }
        public Color ColorInLandscape { get { return WhiteColor; } }
        public Color DxfBackgroundColor { get { return WhiteColor; } }
        public Color XSectionBackgroundColor { get { return WhiteColor; } }
        public Color DesignBackgroundColor { get { return WhiteColor; } }
        /// <summary>
        /// SetMapColor has no case for DarkCyanColor, so this colour changes only if the field is
        /// set directly.
        /// </summary>
        public Color TangentPointColor { get { return DarkCyanColor; } }
        public Color DesignLineColor { get { return CrimsonColor; } }
        public Color InspectionLineColor { get { return DarkRedColor; } }
        /// <summary>
        /// Each coverage band reads the same field as a design colour; for example, setting
        /// DesignCutLine also changes ColorCoverageCutInterval2.
        /// </summary>
        public Color ColorCoverageCutBg { get { return RedColor; } }
        public Color ColorCoverageCutInterval1 { get { return ShadeRed195; } }
        public Color ColorCoverageCutInterval2 { get { return ShadeRed155; } }
        public Color ColorCoverageCutInterval3 { get { return ShadeRed105; } }
        public Color ColorCoverageFillBg { get { return BlueColor; } }
        public Color ColorCoverageFillInterval1 { get { return ShadeBlue104; } }
        public Color ColorCoverageFillInterval2 { get { return ShadeBlue87; } }
        public Color ColorCoverageFillInterval3 { get { return ShadeBlue67; } }
        /// <summary>
        /// Fixed framework colours that no SetMapColor case reaches.
        /// </summary>
        public Color LIGHTGRAY { get { return Color.LightGray; } }
        public Color LIGHTBLUE { get { return Color.LightBlue; } }
        /// <summary>
        /// Label plus a composite-format placeholder, so string.Format(ELEVATION_FORMAT, 12.5) puts
        /// 12.5 after the label; before Initialize the label is null, which C# concatenates as
        /// empty, leaving just "{0}".
        /// </summary>
        public string ELEVATION_FORMAT { get { return ElevationLabel + "{0}"; } }
        public string CUT_FORMAT { get { return CutLabel + "{0}"; } }
        public string FILL_FORMAT { get { return FillLabel + "{0}"; } }
        #endregion
    }
}
