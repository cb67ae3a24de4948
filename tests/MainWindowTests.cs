/*
 * Drives the program through frmMain as a user would and checks results mostly by rendering the
 * active map to a bitmap and reading pixel colours at world locations. Open hooks
 * WorkflowMessageBox.Show to collect message texts and turns file names into paths in the data
 * folder. Step pumps window messages and the BlueBerry task manager until drawing settles, and
 * RunWorkflow answers the workflow dialog through WorkflowDialog.Opened. Many tests change static
 * options in MapOptionArgs or MeasurementSettingBaseArgs and put them back in finally blocks.
 * These options and the hooks are process-wide, hence the assembly attribute turning off parallel
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SCS900Map.Tests
{
    /// <summary>
    /// The jobs of the program, run through the main window as a user runs them, on the files of
    /// tests/data: design lines on two layers with a sloping surface and an arc, a site map, a job,
    /// a track and an avoidance zone.
    /// </summary>
    public class MainWindowTests
    {
        #region Opening, stepping and looking at the window
        /// <summary>
        /// The data files are looked for in a data folder beside the test assembly.
        /// </summary>
        private static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        /// <summary>The window of the options (file names in tests/data), shown and drawn; its messages land in messages.</summary>
        private static frmMain Open(List<string> messages, params string[] args)
        {
            // The hook stands in for the message box, so no modal box blocks the test; every text
            // is recorded and OK is answered. It stays installed after Open returns, so later
            // messages from the same window land in the same list.
            WorkflowMessageBox.Show = delegate (string text, MessageBoxButtons b, MessageBoxIcon i)
            {
                messages.Add(text);
                return DialogResult.OK;
            };
            // Arguments starting with -- are options and pass unchanged; every other argument is a
            // file name and becomes a full path under DataDir.
            frmMain form = new frmMain(args.Select(a => a.StartsWith("--") ? a : Path.Combine(DataDir, a)).ToArray());
            form.Show();
            // Stepping here lets the first draw finish before a test reads any pixels.
            Step(form);
            return form;
        }

        private static frmMain Open(params string[] args)
        {
            return Open(new List<string>(), args);
        }

        /// <summary>Steps the window and the map tasks until the maps have drawn.</summary>
        private static void Step(frmMain form)
        {
            // Runs for at least 400 ms so queued work can start, then carries on while the map
            // manager reports drawing, but stops at 8 s in any case so a draw that never ends
            // cannot hang the run.
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                BlueBerryTaskManager.GetInstance().Execute(15);
            }
            while ((watch.ElapsedMilliseconds < 400 || form.MapManager.IsDrawing()) && watch.ElapsedMilliseconds < 8000);
        }

        private static GCAlignmentBasedMap PlanMap(frmMain form)
        {
            return (GCAlignmentBasedMap)form.MapManager.GetPlanMap();
        }

        /// <summary>The window pixel of a world location.</summary>
        private static Point PixelOf(frmMain form, double x, double y)
        {
            Point device;
            IGCMapTransformer transformer = form.ActiveMap.GetTransformer();
            transformer.WorldToDevice(new NLLocation(x, y), out device);
            // WorldToDevice gives a point in the map's buffer; subtracting the buffer offsets
            // turns it into a window pixel. The tests add the offsets back before calling
            // DeviceToWorld.
            return new Point(device.X - transformer.GetBufferDeviceX(), device.Y - transformer.GetBufferDeviceY());
        }

        /// <summary>True when the map shows something other than its background at or next to the world location.</summary>
        private static bool IsDrawnAt(frmMain form, double x, double y)
        {
            // White counts as the background, so one non-white pixel among the nine is enough.
            return ColoursAt(form, x, y).Any(c => c != Color.White.ToArgb());
        }

        /// <summary>The colours the map shows at and next to the world location.</summary>
        private static List<int> ColoursAt(frmMain form, double x, double y)
        {
            // The bitmap has the window's client size, and the 3×3 block around the pixel allows
            // for a line drawn one pixel off. The location must lie at least one pixel inside the
            // window, or GetPixel throws for coordinates outside the bitmap.
            Size size = form.MapWindow.ClientSize;
            List<int> colours = new List<int>();
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    form.ActiveMap.OutputBitmap(g, 0, 0);
                Point pixel = PixelOf(form, x, y);
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                        colours.Add(bitmap.GetPixel(pixel.X + dx, pixel.Y + dy).ToArgb());
            }
            return colours;
        }

        /// <summary>Runs a workflow of the map menu, clicking the check boxes whose labels start so on its dialog and pressing OK, then Cancel when OK was refused.</summary>
        private static bool RunWorkflow(frmMain form, WORKFLOW_TYPE type, params string[] clickLabels)
        {
            // Runs when the dialog opens. Each label toggles, rather than sets, the first matching
            // check box. If OK leaves the dialog not Accepted, Cancel closes it so
            // form.RunWorkflow can return.
            WorkflowDialog.Opened = delegate (WorkflowDialog dialog)
            {
                foreach (string label in clickLabels)
                {
                    // FindCheckBox returns null when no box matches, so a wrong label fails the
                    // test on the next line.
                    CheckBox box = FindCheckBox(dialog, label);
                    box.Checked = !box.Checked;
                }
                dialog.PressOk();
                if (!dialog.Accepted)
                    dialog.PressCancel();
            };
            try
            {
                // The tests expect false here when the dialog refused its settings.
                bool accepted = form.RunWorkflow(type);
                Step(form);
                return accepted;
            }
            finally
            {
                // Cleared in finally so that a dialog opened later, outside RunWorkflow, is not
                // answered by this test's labels.
                WorkflowDialog.Opened = null;
            }
        }

        /// <summary>
        /// Depth first in control order: any control that is not a matching check box has its
        /// children searched, and the first match found is returned. The result is null only if no
        /// control in the whole tree matches.
        /// </summary>
        internal static CheckBox FindCheckBox(Control parent, string label)
        {
            foreach (Control control in parent.Controls)
            {
                CheckBox box = control as CheckBox;
                if (box == null || !box.Text.StartsWith(label))
                    box = FindCheckBox(control, label);
                if (box != null)
                    return box;
            }
            return null;
        }

        private static void Press(frmMain form, Point point, Point release, int holdMilliseconds)
        {
            // Calls the form's handlers directly with a null sender. A hold of 0 with a different
            // release point is a drag; the same point with a long hold is a tap and hold. Pumping
            // messages and tasks during the hold lets the form see time pass.
            form.OnMapMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < holdMilliseconds)
            {
                Application.DoEvents();
                BlueBerryTaskManager.GetInstance().Execute(15);
            }
            form.OnMapMouseMove(null, new MouseEventArgs(MouseButtons.Left, 0, release.X, release.Y, 0));
            form.OnMapMouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, release.X, release.Y, 0));
            Step(form);
        }

        /// <summary>Runs the body with the coverage grid of cut/fill between surfaces at the grid size, then puts the settings back.</summary>
        private static void WithGridBetweenSurfaces(double gridSize, Action body)
        {
            // ShowGrid is saved and restored but never set here, so bodies that need the grid
            // switch it on themselves. ShowCutFillSurfaceGrid is always put back to false rather
            // than to an earlier value.
            bool showGrid = MapOptionArgs.ShowGrid.BoolValue;
            bool cutFill = MapOptionArgs.ShowCutFillGrid.BoolValue;
            double oldGridSize = MeasurementSettingBaseArgs.GridSize.DoubleValue;
            try
            {
                MapOptionArgs.ShowCutFillGrid.BoolValue = false;
                MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue = true;
                MeasurementSettingBaseArgs.GridSize.DoubleValue = gridSize;
                body();
            }
            finally
            {
                MapOptionArgs.ShowGrid.BoolValue = showGrid;
                MapOptionArgs.ShowCutFillGrid.BoolValue = cutFill;
                MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue = false;
                MeasurementSettingBaseArgs.GridSize.DoubleValue = oldGridSize;
            }
        }
        #endregion

        [Fact]
        public void StartDrawsTheFilesOfTheOptionsTheDesignOverTheSiteAndReportsAMissingOne()
        {
            List<string> messages = new List<string>();
            // The last --design names a file that is not in the data folder; a message naming it
            // is expected while the other files still load and draw.
            using (frmMain form = Open(messages, "--design", "design.dxf", "--site", "site.dxf", "--job", "job.csv", "--design", "nothere.dxf"))
            {
                Assert.Contains(messages, m => m.Contains("nothere.dxf"));
                Assert.True(IsDrawnAt(form, 30, 50));
                // At (0, 30) the expected grey with no blue tells the site drawing apart from the
                // design by colour.
                Assert.Contains(Color.Gray.ToArgb(), ColoursAt(form, 0, 30));
                Assert.DoesNotContain(Color.Blue.ToArgb(), ColoursAt(form, 0, 30));
                Assert.True(IsDrawnAt(form, 35, 81));
                Assert.False(IsDrawnAt(form, 75, 60));
            }
        }

        [Fact]
        public void ZoomAndDragChangeTheView()
        {
            using (frmMain form = Open("--design", "design.dxf"))
            {
                NLExtents full = form.ActiveMap.GetCurrentMapExtent();
                form.ActiveMap.ZoomIn();
                NLExtents zoomed = form.ActiveMap.GetCurrentMapExtent();
                // One ZoomIn is expected to leave three quarters of the width.
                Assert.Equal(full.Width * 0.75, zoomed.Width, 6);

                // Dragging 40 pixels to the right moves the view left by 40 pixels' worth of
                // metres. For example, a 60 m view 600 pixels wide gives 0.1 m a pixel and a 4 m
                // shift.
                double metresPerPixel = zoomed.Width / form.MapWindow.ClientSize.Width;
                Press(form, new Point(300, 300), new Point(340, 300), 0);
                Assert.Equal(zoomed.Left - 40 * metresPerPixel, form.ActiveMap.GetCurrentMapExtent().Left, 6);

                // The wheel zooms out about the pointer: the location under it stays there.
                NLLocation under;
                IGCMapTransformer transformer = form.ActiveMap.GetTransformer();
                // Adding the buffer offsets turns window pixel (200, 150) into the buffer pixel
                // DeviceToWorld expects.
                transformer.DeviceToWorld(new Point(200 + transformer.GetBufferDeviceX(), 150 + transformer.GetBufferDeviceY()), out under);
                // A delta of −120 is one wheel notch towards the user, which zooms out.
                form.OnMapMouseWheel(null, new MouseEventArgs(MouseButtons.None, 0, 200, 150, -120));
                Assert.True(form.ActiveMap.GetCurrentMapExtent().Width > zoomed.Width);
                Assert.Equal(new Point(200, 150), PixelOf(form, under.x, under.y));
            }
        }

        [Fact]
        public void OptionsWorkflowAppliesCoverageGridAndContours()
        {
            try
            {
                using (frmMain form = Open("--design", "design.dxf", "--job", "job.csv"))
                {
                    // (50, 25) is expected to be blank until the coverage grid and design contours
                    // are toggled on in the dialog.
                    Assert.False(IsDrawnAt(form, 50, 25));
                    Assert.True(RunWorkflow(form, WORKFLOW_TYPE.MAP_OPTIONS, SCS900Strings.Item_CoverageGrid.ToString(), SCS900Strings.Item_DesignContours.ToString()));
                    Assert.Equal(eCoverageType.eCutFill, PlanMap(form).GetCoverageType());
                    Assert.True(IsDrawnAt(form, 50, 25));
                }
            }
            finally
            {
                // Both are reset to false, not to their earlier values.
                MapOptionArgs.ShowGrid.BoolValue = false;
                MapOptionArgs.ShowDesignContours.BoolValue = false;
            }
        }

        [Fact]
        public void OptionsRefuseAGridBetweenSurfacesBelowTheRecommendedSize()
        {
            // 0.01 is below the recommended size; the refusal needs ShowGrid on, which the helper
            // does not set, so the body sets it.
            WithGridBetweenSurfaces(0.01, delegate
            {
                MapOptionArgs.ShowGrid.BoolValue = true;
                List<string> messages = new List<string>();
                using (frmMain form = Open(messages, "--design", "design.dxf", "--second-surface", "second.dxf"))
                {
                    Assert.False(RunWorkflow(form, WORKFLOW_TYPE.MAP_OPTIONS));
                    // Only the prefix is compared, because the recommended size follows it in the
                    // message.
                    Assert.Contains(messages, m => m.StartsWith("The grid size is too small. Use at least "));
                }
            });
        }

        [Fact]
        public void OptionsRefuseAContourIntervalBelowTheSurfacesMinimum()
        {
            double interval = MapOptionArgs.IntervalDesignContours.DoubleValue;
            try
            {
                MapOptionArgs.ShowDesignContours.BoolValue = true;
                // 0.001 is below the design surface's minimum interval, so OK is expected to be
                // refused.
                MapOptionArgs.IntervalDesignContours.DoubleValue = 0.001;
                List<string> messages = new List<string>();
                using (frmMain form = Open(messages, "--design", "design.dxf"))
                {
                    Assert.False(RunWorkflow(form, WORKFLOW_TYPE.MAP_OPTIONS));
                    Assert.Contains(messages, m => m.StartsWith("The contour interval is too small for the design surface. Use at least "));
                }
            }
            finally
            {
                MapOptionArgs.ShowDesignContours.BoolValue = false;
                MapOptionArgs.IntervalDesignContours.DoubleValue = interval;
            }
        }

        [Fact]
        public void OptionsLayerTabUnchecksALayerAndFreezesIt()
        {
            try
            {
                using (frmMain form = Open("--design", "design.dxf"))
                {
                    // "Curb" toggles that layer's box on the layer tab. The option is expected to
                    // turn off and the DXF layer to freeze, while Road stays unfrozen.
                    Assert.True(RunWorkflow(form, WORKFLOW_TYPE.MAP_OPTIONS, "Curb"));
                    Assert.False(MapOptionArgs.ShowLayers["Curb"].BoolValue);
                    Assert.True(PlanMap(form).GetDxfLayers().Single(l => l.LayerName() == "Curb").m_bFrozen);
                    Assert.False(PlanMap(form).GetDxfLayers().Single(l => l.LayerName() == "Road").m_bFrozen);
                }
            }
            finally
            {
                // Put back to true, its value before the test, rather than a saved copy.
                MapOptionArgs.ShowLayers["Curb"].BoolValue = true;
            }
        }

        [Fact]
        public void LayerWorkflowHidesDxfAndJobLayers()
        {
            try
            {
                using (frmMain form = Open("--design", "design.dxf", "--job", "job.csv"))
                {
                    // The options are set directly, not through a dialog; the visibility workflow
                    // then applies them. Hiding Edge is expected to hide the job's only polyline,
                    // and the map to stop drawing at (30, 44).
                    MapOptionArgs.ShowLayers["Curb"].BoolValue = false;
                    MapOptionArgs.ShowLayers["Edge"].BoolValue = false;
                    Assert.True(RunWorkflow(form, WORKFLOW_TYPE.MAP_SET_LAYER_VISIBILITY));
                    Assert.True(PlanMap(form).GetDxfLayers().Single(l => l.LayerName() == "Curb").m_bFrozen);
                    Assert.False(PlanMap(form).GetDxfLayers().Single(l => l.LayerName() == "Road").m_bFrozen);
                    Assert.False(SCS900ShapeObjectDB.Instance.GetPolylines().Single().IsVisible());
                    Assert.False(IsDrawnAt(form, 30, 44));
                }
            }
            finally
            {
                MapOptionArgs.ShowLayers["Curb"].BoolValue = true;
                MapOptionArgs.ShowLayers["Edge"].BoolValue = true;
            }
        }

        [Fact]
        public void CoverageMapComputesCutFillCellsOfMeasuredPoints()
        {
            using (frmMain form = Open("--design", "design.dxf", "--job", "job.csv"))
            {
                // The cache is shared, so it is cleared first so that its state afterwards
                // reflects only this run.
                GCCoverageMapCache.Cache.Clear();
                Assert.True(RunWorkflow(form, WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP));
                Assert.False(GCCoverageMapCache.Cache.IsEmpty());
                Assert.Equal(eCoverageType.eCutFill, PlanMap(form).GetCoverageType());
            }
        }

        [Fact]
        public void CoverageMapHasNoCellsWithoutSurfaceAndReportsTooLargeGrid()
        {
            using (frmMain form = Open("--job", "job.csv"))
            {
                GCCoverageMapCache.Cache.Clear();
                // Without a design surface the workflow still succeeds but leaves the cache empty.
                Assert.True(RunWorkflow(form, WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP));
                Assert.True(GCCoverageMapCache.Cache.IsEmpty());
            }

            WithGridBetweenSurfaces(0.05, delegate
            {
                List<string> messages = new List<string>();
                using (frmMain form = Open(messages, "--design", "design.dxf", "--second-surface", "second.dxf"))
                {
                    // The workflow's result is ignored here; only the warning text matters, and it
                    // is compared in full.
                    RunWorkflow(form, WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP);
                    Assert.Contains(SCS900Strings.Warn_CoverageGridTooLarge.ToString(), messages);
                }
            });
        }

        [Fact]
        public void CoverageMapBetweenSurfacesDrawsItsCellsOverTheSurfaces()
        {
            WithGridBetweenSurfaces(10, delegate
            {
                using (frmMain form = Open("--design", "design.dxf", "--second-surface", "second.dxf"))
                {
                    Assert.True(RunWorkflow(form, WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP));
                    // Cells are expected at (5, 95), but none at (−5, 50) or (50, 105).
                    Assert.True(IsDrawnAt(form, 5, 95));
                    Assert.False(IsDrawnAt(form, -5, 50));
                    Assert.False(IsDrawnAt(form, 50, 105));
                }
            });
        }

        [Fact]
        public void TrackPositionsMoveTheMapAndReportTheAvoidanceZone()
        {
            using (frmMain form = Open("--design", "design.dxf", "--avoidance", "avoidance.dxf", "--track", "track.csv"))
            {
                // Four zooms make the view small enough that following the track must move it.
                for (int i = 0; i < 4; i++)
                    form.ActiveMap.ZoomIn();
                Step(form);
                NLLocation position = null;
                // Up to 15 positions are taken, stopping once x reaches 65; the assertion then
                // checks it landed on exactly 65.
                for (int i = 0; i < 15 && (position == null || position.x < 65); i++)
                {
                    form.NextTrackPosition();
                    position = form.ActiveMap.GetCurrentLocation();
                }
                Assert.Equal(65, position.x, 9);
                // The map is expected to have moved so that the current location stays in view.
                Assert.True(form.ActiveMap.GetCurrentMapExtent().IsPointWithinExtents(position));
                Assert.Equal(2, PlanMap(form).GPSPositionUpdated(position));
                Assert.Equal(1, PlanMap(form).GPSPositionUpdated(new NLLocation(71, 35)));
                Assert.Equal(0, PlanMap(form).GPSPositionUpdated(new NLLocation(20, 35)));
            }
        }

        [Fact]
        public void TapAndHoldOnALineMakesItTheWorkingAlignmentAndShowsItsCrossSectionWhereAHoldChangesNothing()
        {
            using (frmMain form = Open("--design", "design.dxf", "--track", "track.csv"))
            {
                Point onRoad = PixelOf(form, 30, 50);
                // An 800 ms hold on the road's pixel picks it as the working alignment. Its
                // extents show a road along y 50 from x 10 to 90.
                Press(form, onRoad, onRoad, 800);
                Assert.NotNull(form.WorkingAlignment);
                NLExtents extents = form.WorkingAlignment.GetExtents();
                Assert.Equal(10, extents.Left, 6);
                Assert.Equal(90, extents.Right, 6);
                Assert.Equal(50, extents.Top, 6);

                // A track position gives the cross section a place to cut. The section's extent is
                // then expected to span heights 100 to 103.
                form.NextTrackPosition();
                form.ShowMap(eMapViewMode.XSectionView);
                Step(form);
                Step(form);
                NLExtents section = form.ActiveMap.GetMapExtents();
                Assert.InRange(section.Bottom, 100.0, 101.0);
                Assert.InRange(section.Top, 102.0, 103.0);

                // A 1500 ms hold in the cross-section view is expected to leave the plan map's
                // guide arrow at x 30, where the road was picked.
                Press(form, new Point(300, 200), new Point(300, 200), 1500);
                Assert.Equal(30, PlanMap(form).m_GuideArrowLoc.x, 0);
            }
        }

        [Fact]
        public void StationArrowsPointAlongTheAlignmentOnAMapTurnedByIt()
        {
            int rotation = MapOptionArgs.MapRotationType.IntValue;
            try
            {
                using (frmMain form = Open("--design", "design.dxf", "--track", "track.csv"))
                {
                    Point onRoad = PixelOf(form, 30, 50);
                    Press(form, onRoad, onRoad, 800);
                    // Setting the option alone is not enough; the options workflow, run with no
                    // clicks, applies it.
                    MapOptionArgs.MapRotationType.IntValue = (int)MapRotationTypes.UseStationAsBearing;
                    Assert.True(RunWorkflow(form, WORKFLOW_TYPE.MAP_OPTIONS));
                    form.NextTrackPosition();
                    Step(form);
                    // The road runs up the window in the direction of stationing, so its arrows point
                    // up: the wing left of the road drops as it leaves the road.
                    Point start = PixelOf(form, 10, 50);
                    Point end = PixelOf(form, 90, 50);
                    // Same column with the end above the start: stationing runs up the window.
                    Assert.Equal(start.X, end.X);
                    Assert.True(end.Y < start.Y);
                    Size size = form.MapWindow.ClientSize;
                    using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                            form.ActiveMap.OutputBitmap(g, 0, 0);
                        // The mean row of design-coloured pixels in column x between the road's
                        // ends, or −1 when that column has none. The range is not empty because
                        // end.Y is less than start.Y.
                        Func<int, double> wingRow = x => Enumerable.Range(end.Y, start.Y - end.Y)
                            .Where(y => bitmap.GetPixel(x, y).ToArgb() == form.MapManager.DesignLineColor.ToArgb())
                            .DefaultIfEmpty(-1).Average();
                        // Rows count downwards, so a mean row more than one greater, two pixels
                        // further left, means the wing line drops as it moves away from the road.
                        Assert.True(wingRow(start.X - 4) > wingRow(start.X - 2) + 1);
                    }
                }
            }
            finally
            {
                MapOptionArgs.MapRotationType.IntValue = rotation;
            }
        }

        [Fact]
        public void BackgroundColourIsDrawnAfterANewWindowSize()
        {
            using (frmMain form = Open("--design", "design.dxf"))
            {
                // After the resize, all nine pixels at (75, 60) are expected to be beige: the new
                // buffer is filled with the colour that was set, not with white.
                form.MapManager.SetMapColor(GCMapColorTypes.Background, Color.Beige);
                form.ClientSize = new Size(700, 500);
                Step(form);
                Assert.Equal(new[] { Color.Beige.ToArgb() }, ColoursAt(form, 75, 60).Distinct());
            }
        }

        [Fact]
        public void ZoomFullInTheGeodeticViewFitsTheDataAsThePlaneViewDoes()
        {
            using (frmMain form = Open("--design", "design.dxf", "--site", "site.dxf"))
            {
                // Pixel width of 100 m in the plane view, used to compare against the geodetic
                // view.
                int planeWidth = PixelOf(form, 100, 0).X - PixelOf(form, 0, 0).X;
                // The WGS 84 equatorial radius drives a simple spherical mapping about latitude
                // 0.8 and longitude 0.2 radians. Northing is divided by the radius and easting by
                // the radius of that parallel, R·cos 0.8. The two delegates invert each other
                // exactly, so a round trip returns the plane value.
                const double Radius = 6378137.0;
                double eastRadius = Radius * Math.Cos(0.8);
                PlaneToGeoDelegate planeToGeo = delegate (double n, double e, double h, out double lat, out double lon, out double ht)
                {
                    lat = 0.8 + n / Radius; lon = 0.2 + e / eastRadius; ht = h;
                    return true;
                };
                GeoToPlaneDelegate geoToPlane = delegate (double lat, double lon, double ht, out double n, out double e, out double h)
                {
                    n = (lat - 0.8) * Radius; e = (lon - 0.2) * eastRadius; h = ht;
                    return true;
                };
                form.MapManager.SetViewInGeodeticCoord(planeToGeo, geoToPlane);
                form.ActiveMap.ZoomFull();
                Step(form);

                // ZoomFull in the geodetic view should show 100 m across nearly the same number of
                // pixels, within 5.
                Assert.InRange(PixelOf(form, 100, 0).X - PixelOf(form, 0, 0).X, planeWidth - 5, planeWidth + 5);
                IGCMapTransformer transformer = form.ActiveMap.GetTransformer();
                Point pixel = PixelOf(form, 100, 100);
                NLLocation world;
                // Mapping the pixel of (100, 100) back to world coordinates should come within
                // half a metre of the start, so the two delegates agree with the view's transform.
                transformer.DeviceToWorld(new Point(pixel.X + transformer.GetBufferDeviceX(), pixel.Y + transformer.GetBufferDeviceY()), out world);
                Assert.InRange(world.x, 99.5, 100.5);
                Assert.InRange(world.y, 99.5, 100.5);
            }
        }
    }
}
