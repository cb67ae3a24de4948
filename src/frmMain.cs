using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Driver.GPS;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.UI;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;

/// <summary>
/// The main window: it opens the files of the command line, hosts the map and joins the map's
/// views, workflows, mouse and receiver positions.
/// </summary>
public class frmMain : Form
{
    #region Command line
    /// <summary>
    /// The options of the command line. A file that does not exist is left out and listed in
    /// MissingFiles.
    /// </summary>
    public class CommandLineOptions
    {
        public readonly List<string> DesignFiles = new List<string>();
        public string SiteFile;
        public string JobFile;
        public string SecondSurfaceFile;
        public string AvoidanceFile;
        public string TrackFile;
        public readonly List<string> MissingFiles = new List<string>();
        public readonly List<string> UnknownOptions = new List<string>();

        public static CommandLineOptions Parse(string[] args)
        {
            CommandLineOptions options = new CommandLineOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string option = args[i];
                string file = i + 1 < args.Length ? args[i + 1] : null;
                if (file == null || !IsFileOption(option))
                {
                    options.UnknownOptions.Add(option);
                    continue;
                }
                i++;
                if (!File.Exists(file))
                {
                    options.MissingFiles.Add(file);
                    continue;
                }
                switch (option)
                {
                    case "--design":
                        options.DesignFiles.Add(file);
                        break;
                    case "--site":
                        options.SiteFile = file;
                        break;
                    case "--job":
                        options.JobFile = file;
                        break;
                    case "--second-surface":
                        options.SecondSurfaceFile = file;
                        break;
                    case "--avoidance":
                        options.AvoidanceFile = file;
                        break;
                    default:
                        options.TrackFile = file;
                        break;
                }
            }
            return options;
        }

        private static bool IsFileOption(string option)
        {
            switch (option)
            {
                case "--design":
                case "--site":
                case "--job":
                case "--second-surface":
                case "--avoidance":
                case "--track":
                    return true;
                default:
                    return false;
            }
        }
    }
    #endregion

    #region Map control
    /// <summary>
    /// The window the maps draw into; it shows the buffer of the active map.
    /// </summary>
    internal class MapControl : Control, IGCUIControl
    {
        public MapControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
        }
    }
    #endregion

    #region Constants
    /// <summary>Width of the band around the avoidance zones that warns, in metres.</summary>
    private const double AvoidanceWarningTolerance = 2.0;
    /// <summary>Distance in pixels within which a tap selects a line.</summary>
    private const int SelectRadiusPixels = 10;
    /// <summary>Distance in pixels the pointer moves before a press becomes a drag.</summary>
    private const int DragThresholdPixels = 4;
    #endregion

    #region Data members
    private readonly CommandLineOptions m_options;
    private readonly List<string> m_messages = new List<string>();
    private readonly MapApplication m_application = new MapApplication();
    private readonly GCMapManager m_mapManager = new GCMapManager();
    private readonly Font m_mapTextFont = new Font(FontFamily.GenericSansSerif, 8.0f);
    private DesignSurface m_designSurface = DesignSurface.Unloaded;
    private GCMap m_activeMap;
    private MapControl m_mapControl;
    private Timer m_taskTimer;
    private Timer m_trackTimer;
    private ToolStripStatusLabel m_pointerLabel;
    private ToolStripStatusLabel m_tapLabel;
    private ToolStripStatusLabel m_zoneLabel;
    private readonly MapPoint m_positionMarker = new MapPoint();
    private NLLocation m_lastPosition;
    private NLLocation m_target = NLLocation.GetInvalidLoc();
    private SCS900Polyline m_alignment;
    private Point m_pressPoint;
    private bool m_bPressed;
    private bool m_bDragging;
    private bool m_bCrossSectionDrawn;
    #endregion

    public frmMain(string[] args)
    {
        m_options = CommandLineOptions.Parse(args);
        InitializeComponent();
        InitializeMap();
        OpenFiles();
    }

    internal GCMapManager MapManager
    {
        get { return m_mapManager; }
    }

    internal GCMap ActiveMap
    {
        get { return m_activeMap; }
    }

    internal Control MapWindow
    {
        get { return m_mapControl; }
    }

    internal SCS900Polyline WorkingAlignment
    {
        get { return m_alignment; }
    }

    private GCAlignmentBasedMap PlanMap
    {
        get { return (GCAlignmentBasedMap)m_mapManager.GetPlanMap(); }
    }

    /// <summary>The maps of the design files and the alignment: the plan and flattened maps.</summary>
    private GCAlignmentBasedMap[] AlignmentMaps
    {
        get { return new[] { PlanMap, (GCAlignmentBasedMap)m_mapManager.GetFlattenedMap() }; }
    }

    /// <summary>The map the workflows work on: the active plan or flattened map, else the plan map.</summary>
    private GCAlignmentBasedMap AlignmentMap
    {
        get { return (m_activeMap as GCAlignmentBasedMap) ?? PlanMap; }
    }

    #region Construction
    private void InitializeComponent()
    {
        Text = "SCS900 Map";
        ClientSize = new Size(800, 600);

        m_mapControl = new MapControl();
        m_mapControl.Dock = DockStyle.Fill;
        m_mapControl.Paint += OnMapPaint;
        m_mapControl.Resize += OnMapResize;
        m_mapControl.MouseDown += OnMapMouseDown;
        m_mapControl.MouseMove += OnMapMouseMove;
        m_mapControl.MouseUp += OnMapMouseUp;
        m_mapControl.MouseWheel += OnMapMouseWheel;
        m_mapControl.MouseEnter += delegate { m_mapControl.Focus(); };

        MenuStrip menu = new MenuStrip();
        ToolStripMenuItem view = new ToolStripMenuItem("&View");
        view.DropDownItems.Add("&Plan", null, delegate { ShowMap(eMapViewMode.PlanView); });
        view.DropDownItems.Add("&Flattened", null, delegate { ShowMap(eMapViewMode.FlattenedAlignment); });
        view.DropDownItems.Add("P&rofile", null, delegate { ShowMap(eMapViewMode.VProfileView); });
        view.DropDownItems.Add("&Cross-section", null, delegate { ShowMap(eMapViewMode.XSectionView); });
        view.DropDownItems.Add(new ToolStripSeparator());
        view.DropDownItems.Add("Zoom &in", null, delegate { m_activeMap.ZoomIn(); });
        view.DropDownItems.Add("Zoom &out", null, delegate { m_activeMap.ZoomOut(); });
        view.DropDownItems.Add("Zoom f&ull", null, delegate { m_activeMap.ZoomFull(); });
        ToolStripMenuItem map = new ToolStripMenuItem("&Map");
        map.DropDownItems.Add("&Options...", null, delegate { RunWorkflow(WORKFLOW_TYPE.MAP_OPTIONS); });
        map.DropDownItems.Add("&Layers...", null, delegate { RunWorkflow(WORKFLOW_TYPE.MAP_SET_LAYER_VISIBILITY); });
        map.DropDownItems.Add("&Compute coverage map...", null, delegate { RunWorkflow(WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP); });
        menu.Items.Add(view);
        menu.Items.Add(map);

        StatusStrip status = new StatusStrip();
        m_pointerLabel = new ToolStripStatusLabel();
        m_tapLabel = new ToolStripStatusLabel();
        m_zoneLabel = new ToolStripStatusLabel();
        status.Items.AddRange(new ToolStripItem[] { m_pointerLabel, m_tapLabel, m_zoneLabel });

        Controls.Add(m_mapControl);
        Controls.Add(menu);
        Controls.Add(status);
        MainMenuStrip = menu;

        m_taskTimer = new Timer();
        m_taskTimer.Interval = 20;
        m_taskTimer.Tick += delegate { OnTaskTimer(); };
        m_trackTimer = new Timer();
        m_trackTimer.Interval = 1000;
        m_trackTimer.Tick += delegate { NextTrackPosition(); };
    }

    /// <summary>
    /// Steps the map tasks. The cross-section layer takes a section only once its map has drawn
    /// (before that it has no transformer), so the first section is set after the first step of
    /// the shown cross-section view.
    /// </summary>
    private void OnTaskTimer()
    {
        BlueBerryTaskManager.GetInstance().Execute(15);
        if (!m_bCrossSectionDrawn && m_activeMap == m_mapManager.GetXSectionMap())
        {
            m_bCrossSectionDrawn = true;
            UpdateCrossSection();
        }
    }

    /// <summary>Hands the program's data to the map and sets the maps going.</summary>
    private void InitializeMap()
    {
        GCDocumentManager.Instance.Application = m_application;
        MainMapClass.SetShapeObjectDB(SCS900ShapeObjectDB.Instance);
        MainMapClass.SetGUISettings(new MapGUISettings());
        MainMapClass.SetMapManager(m_mapManager);
        m_mapManager.GetMapTextFontFunc = delegate { return m_mapTextFont; };
        m_mapManager.Initialize(m_application);

        m_positionMarker.Bitmap = CreatePositionBitmap();
        ((MapTemporaryDB)PlanMap.GetTemporaryDB()).AddTempObject(m_positionMarker);
        m_taskTimer.Start();
    }

    /// <summary>A red ring with a dot, the marker of the receiver's position.</summary>
    private static Bitmap CreatePositionBitmap()
    {
        Bitmap bitmap = new Bitmap(17, 17);
        using (Graphics g = Graphics.FromImage(bitmap))
        using (Pen pen = new Pen(Color.Red, 2.0f))
        {
            g.Clear(Color.Transparent);
            g.DrawEllipse(pen, 2, 2, 12, 12);
            g.FillEllipse(Brushes.Red, 6, 6, 5, 5);
        }
        return bitmap;
    }

    /// <summary>Opens the files of the options; what cannot be read is reported when the window opens.</summary>
    private void OpenFiles()
    {
        foreach (string file in m_options.MissingFiles)
            m_messages.Add("File not found: " + file);
        foreach (string option in m_options.UnknownOptions)
            m_messages.Add("Unknown option: " + option);

        if (m_options.JobFile != null)
            m_messages.AddRange(SCS900ShapeObjectDB.Instance.LoadJob(m_options.JobFile));
        m_designSurface = DesignSurface.FromDxfFiles(m_options.DesignFiles, m_messages);
        DesignSurface secondSurface = null;
        if (m_options.SecondSurfaceFile != null)
            secondSurface = DesignSurface.FromDxfFiles(new[] { m_options.SecondSurfaceFile }, m_messages);
        SCS900ShapeObjectDB.Instance.SetDesignSurfaces(m_designSurface, secondSurface);

        // The site map is opened first: the files are drawn in the order they were opened, the
        // background under the design. Each file that cannot be read is reported once.
        foreach (GCAlignmentBasedMap map in AlignmentMaps)
        {
            if (m_options.SiteFile != null && !map.OpenDesignFile(m_options.SiteFile, null, false) && map == PlanMap)
                m_messages.Add("Cannot read the site map " + m_options.SiteFile);
            foreach (string file in m_options.DesignFiles)
            {
                if (!map.OpenDesignFile(file, null, true) && map == PlanMap)
                    m_messages.Add("Cannot read the design file " + file);
            }
        }
        if (m_options.AvoidanceFile != null)
            OpenAvoidanceFile(m_options.AvoidanceFile);
        if (m_options.TrackFile != null)
        {
            m_messages.AddRange(GPSInterface.TheReceivers.LoadTrack(m_options.TrackFile));
            m_trackTimer.Start();
        }
    }

    /// <summary>Loads the avoidance zones of the file, with their warning band, and starts checking positions.</summary>
    private void OpenAvoidanceFile(string fileName)
    {
        NativeDxfFile dxfFile = new NativeDxfFile();
        using (NativeDxfReader reader = new NativeDxfReader(false))
        {
            if (reader.ReadDXF(fileName, dxfFile) != 0)
            {
                m_messages.Add("Cannot read the avoidance file " + fileName);
                return;
            }
        }
        PlanMap.LoadAvoidanceFile(fileName, dxfFile, true);
        PlanMap.CreateAvoidanceZones(dxfFile);
        PlanMap.CreateWarningZones(AvoidanceWarningTolerance);
        PlanMap.SuspendAvoidanceZoneOperation(false);
    }

    /// <summary>Shows the plan map, which zooms it full, and reports the files that could not be opened.</summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        ShowMap(eMapViewMode.PlanView);
        if (m_messages.Count > 0)
            WorkflowMessageBox.Show(string.Join(Environment.NewLine, m_messages), MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        m_taskTimer.Stop();
        m_trackTimer.Stop();
        m_mapManager.Unintialize();
        base.OnFormClosed(e);
    }
    #endregion

    #region Views and workflows
    /// <summary>Makes the map of the view active, with its temporary objects redrawn; the first time it is shown it zooms full.</summary>
    internal void ShowMap(eMapViewMode mode)
    {
        GCMap map = (GCMap)m_mapManager.GetMap(mode);
        if (map == m_activeMap)
            return;
        if (m_activeMap != null)
            m_activeMap.Active = false;
        m_activeMap = map;
        m_mapManager.SetWindowControl(m_mapControl, m_mapControl.ClientSize.Width, m_mapControl.ClientSize.Height);
        m_activeMap.Active = true;
        // The temporary objects (the position marker) may have moved while the map was hidden.
        m_activeMap.RedrawTemporaryObjects(Rectangle.Empty, false);
        m_mapControl.Invalidate();
    }

    /// <summary>Runs a workflow of the map menu on the map the user works on, and redraws that map when it was accepted.</summary>
    internal bool RunWorkflow(WORKFLOW_TYPE type)
    {
        GCAlignmentBasedMap map = AlignmentMap;
        IWorkflow workflow = WorkflowManager.Instance.CreateWorkflow(type);
        workflow.Args.SetData(MapBasePanelWorkflow.GCAlignmentBasedMapID, map);
        if (!WorkflowManager.Instance.RunWorkflow(workflow, this))
            return false;
        map.Redraw();
        return true;
    }
    #endregion

    #region Map window
    private void OnMapPaint(object sender, PaintEventArgs e)
    {
        if (m_activeMap != null)
            m_activeMap.OutputBitmap(e.Graphics, 0, 0);
    }

    private void OnMapResize(object sender, EventArgs e)
    {
        if (m_activeMap == null)
            return;
        m_mapManager.SetWindowControl(m_mapControl, m_mapControl.ClientSize.Width, m_mapControl.ClientSize.Height);
        m_activeMap.Redraw();
    }

    /// <summary>The world location under a point of the window.</summary>
    private NLLocation WorldAt(Point point)
    {
        NLLocation location;
        IGCMapTransformer transformer = m_activeMap.GetTransformer();
        transformer.DeviceToWorld(new Point(point.X + transformer.GetBufferDeviceX(), point.Y + transformer.GetBufferDeviceY()), out location);
        return location;
    }

    /// <summary>The view location under a point of the window.</summary>
    private NLLocation ViewAt(Point point)
    {
        NLLocation location;
        IGCMapTransformer transformer = m_activeMap.GetTransformer();
        transformer.DeviceToView(new Point(point.X + transformer.GetBufferDeviceX(), point.Y + transformer.GetBufferDeviceY()), out location);
        return location;
    }

    /// <summary>A press starts the tap and hold circle; moving on turns it into a drag.</summary>
    internal void OnMapMouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left || m_activeMap == null)
            return;
        m_mapControl.Focus();
        m_pressPoint = e.Location;
        m_bPressed = true;
        m_bDragging = false;
        m_activeMap.DrawTapAndHoldCircle(e.Location, OnTapAndHold);
    }

    internal void OnMapMouseMove(object sender, MouseEventArgs e)
    {
        if (m_activeMap == null)
            return;
        NLLocation location = WorldAt(e.Location);
        m_pointerLabel.Text = string.Format("E {0:F2}  N {1:F2}", location.x, location.y);
        if (m_bPressed && !m_bDragging
            && (Math.Abs(e.X - m_pressPoint.X) > DragThresholdPixels || Math.Abs(e.Y - m_pressPoint.Y) > DragThresholdPixels))
        {
            m_bDragging = true;
            m_activeMap.ClearTapAndHoldCircle();
        }
    }

    /// <summary>The end of a drag pans the map by the drag; the end of a press clears the circle.</summary>
    internal void OnMapMouseUp(object sender, MouseEventArgs e)
    {
        if (!m_bPressed || m_activeMap == null)
            return;
        m_bPressed = false;
        if (!m_bDragging)
        {
            m_activeMap.ClearTapAndHoldCircle();
            return;
        }
        NLLocation from = ViewAt(m_pressPoint);
        NLLocation to = ViewAt(e.Location);
        m_activeMap.StartManualZoom();
        m_activeMap.PanWithoutBlankWindow(from.x - to.x, from.y - to.y, e.X - m_pressPoint.X, e.Y - m_pressPoint.Y);
    }

    /// <summary>The wheel zooms in or out, keeping the location under the pointer in place.</summary>
    internal void OnMapMouseWheel(object sender, MouseEventArgs e)
    {
        if (m_activeMap == null || e.Delta == 0)
            return;
        NLLocation before = ViewAt(e.Location);
        m_activeMap.StartManualZoom();
        if (e.Delta > 0)
            m_activeMap.ZoomInRect(m_activeMap.GetMapRectangle(), 0.125);
        else
            m_activeMap.ZoomOutRect(m_activeMap.GetMapRectangle(), 0.125);
        NLLocation after = ViewAt(e.Location);
        m_activeMap.Pan(before.x - after.x, before.y - after.y);
    }

    /// <summary>
    /// A completed tap and hold on a plan or flattened map: the location becomes the guide-arrow
    /// target, and the line there, if any, the working alignment.
    /// </summary>
    private void OnTapAndHold(NLLocation location)
    {
        // The cross-section and profile maps are in their own coordinates, not the world's.
        if (!(m_activeMap is GCAlignmentBasedMap))
            return;
        m_tapLabel.Text = string.Format("Tapped E {0:F2}  N {1:F2}", location.x, location.y);
        m_target = location;
        GCAlignmentBasedMap map = AlignmentMap;
        map.SetGuideArrow(location, NLConstants.MissingValue, NLConstants.MissingValue);

        NLLocation edge = WorldAt(new Point(SelectRadiusPixels, 0));
        double radius = WorldAt(Point.Empty).Inverse(edge);
        IGCPolyline line = map.SelectLinesOnMap(location.x, location.y, radius).FirstOrDefault();
        if (line != null)
            SetWorkingAlignment(line as SCS900Polyline ?? ToPolyline(line));
    }

    /// <summary>The polyline through the points of a job line.</summary>
    private static SCS900Polyline ToPolyline(IGCPolyline line)
    {
        SCS900Polyline polyline = new SCS900Polyline();
        for (int i = 1; i < line.PointCount; i++)
            polyline.AddLineSegment(((INLPointLocation)line.GetPoint(i - 1)).Location, ((INLPointLocation)line.GetPoint(i)).Location);
        return polyline;
    }

    /// <summary>Shows the alignment, with its stations and tangent points, on the plan and flattened maps.</summary>
    internal void SetWorkingAlignment(SCS900Polyline alignment)
    {
        m_alignment = alignment;
        Dictionary<StationPoint, AlignmentPointType> tangentPoints = new Dictionary<StationPoint, AlignmentPointType>();
        foreach (SCS900PLineSegment segment in alignment.GetSegments())
        {
            AlignmentPointType type = segment.Type == SegmentType.Arc ? AlignmentPointType.CURVEPOINT : AlignmentPointType.TANGENTPOINT;
            tangentPoints[new StationPoint(segment.V1, segment.m_dStartStation)] = type;
        }
        if (alignment.LastSegment != null)
            tangentPoints[new StationPoint(alignment.LastSegment.V2, alignment.GetStationEnd())] = AlignmentPointType.TANGENTPOINT;
        foreach (GCAlignmentBasedMap map in AlignmentMaps)
        {
            map.SetAlignmentShape(AlignmentIDs.ALIGNMENTID_STN_OFFSET, alignment);
            map.SetAlignmentTangentPoints(AlignmentIDs.ALIGNMENTID_STN_OFFSET, tangentPoints);
        }
        UpdateCrossSection();
    }
    #endregion

    #region Receiver positions
    /// <summary>
    /// The next position of the track: the maps follow it, the marker and the guide arrow move,
    /// the avoidance state is reported and the cross-section follows the station.
    /// </summary>
    internal void NextTrackPosition()
    {
        NLLocation position = GPSInterface.TheReceivers.GetNextPosition();
        if (position == null)
        {
            m_trackTimer.Stop();
            return;
        }
        double speed = m_lastPosition == null ? NLConstants.MissingValue : m_lastPosition.Inverse(position) / (m_trackTimer.Interval / 1000.0);
        m_lastPosition = position;

        foreach (GCAlignmentBasedMap map in AlignmentMaps)
            map.SetCurrentLocation(position, speed);
        m_positionMarker.Location = position;
        PlanMap.RedrawTemporaryObjects(Rectangle.Empty, false);
        if (m_target.IsValid())
            PlanMap.SetGuideArrow(m_target, NLConstants.MissingValue, NLConstants.MissingValue);

        switch (PlanMap.GPSPositionUpdated(position))
        {
            case NativeMapDxfDrawTask.PositionOutside:
                m_zoneLabel.Text = "Outside the avoidance zones";
                break;
            case NativeMapDxfDrawTask.PositionInWarningZone:
                m_zoneLabel.Text = "In a warning band";
                break;
            case NativeMapDxfDrawTask.PositionInAvoidanceZone:
                m_zoneLabel.Text = "In an avoidance zone";
                break;
            default:
                m_zoneLabel.Text = string.Empty;
                break;
        }
        UpdateCrossSection();
    }

    /// <summary>The cross-section of the design surface across the working alignment at the station of the position.</summary>
    private void UpdateCrossSection()
    {
        if (m_alignment == null || m_lastPosition == null || !m_bCrossSectionDrawn)
            return;
        double station, offset;
        NLLocation projected;
        SCS900PLineSegment segment;
        if (!m_alignment.StationOffsetOfPoint(m_lastPosition, out station, out offset, out projected, out segment)
            && !m_alignment.SeekStationOffsetOfPointPastEnds(m_lastPosition, out station, out offset, out projected))
            return;
        GCXSectionMap xsectionMap = (GCXSectionMap)m_mapManager.GetXSectionMap();
        xsectionMap.SetXSection(new DesignXSection(m_alignment, station, m_designSurface));
        xsectionMap.ZoomFull();
    }
    #endregion
}
