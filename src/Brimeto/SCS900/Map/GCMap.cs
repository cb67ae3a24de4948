using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;




using Brimeto.SCS900.Framework.Map;

using Brimeto.Notelib;
using Brimeto.SCS900.UI;
using NLLocation = Brimeto.Notelib.NLLocation;
using Brimeto.SCS900.BlueBerryTask;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
	/// <summary>
	/// GCMap class is base of everywhere Map class can be used.
	/// Such as Map view window, Preview window or other small
	/// window that displays maps.
	///
	/// This base class implements the interfaces defined in Framework package.
	/// </summary>
	public abstract class GCMap : IGCMap
	{
	#region Constants, enums etc
		// draw flag of map
		protected const uint DF_GUIDEARROW 		= 0x01;
		protected const uint DF_DETAILMODE 		= 0x02;
		protected const uint DF_GUIDELINE		= 0x04;
	#endregion

	#region Data members

		/// <summary>
		/// This is a flag to indicate the first manual zoom after vehicle
		/// drove out of the current extend.
		/// </summary>
		protected bool	m_AfterManualPan		= false;

		protected GCMapTransformer	m_SavedTransformer	= null;


		/// <summary>Rectangle of map widow's client area</summary>
		protected Rectangle m_ClientRect = new Rectangle();
		/// <summary>Map rotation or not </summary>
		protected bool m_bIsRotating = false;
		/// <summary>Map rotation cache for by-pass rotation</summary>
		protected bool m_bSavedIsRotating = false;

		/// <summary>Transformer is defined according to current map extent</summary>
		protected GCMapTransformer m_Transformer = new GCMapTransformer();
		/// <summary>Map rotation angle </summary>
		protected double m_dRotationAngle = NLConstants.MissingValue;
		/// <summary>Map rotation angle caching</summary>
		protected double m_dSavedRotationAngle = NLConstants.MissingValue;

		protected MapTemporaryDB m_MapTemporaryDB = new MapTemporaryDB();

		protected GCMapDrawTemporaryTask m_DrawTemporaryDBTask = null;

		protected GCMapDrawCompositeTask m_MapMainTask = null;

		//For tap and hold Draw
		protected GCMapDrawTapHoldTask m_TapHoldDrawTask = null;

		protected bool _bIsActive = false;
		protected bool _bZoomFullWhenDisplay = true;
		protected bool _bRedrawAfterActivate = false;

		protected NLExtents _firstExtent = new NLExtents();

		/// <summary>External extent that is included when zooming full.</summary>
		protected IMapExtent m_externalMapExtent = null;

		/// <summary>currect location </summary>
		public NLLocation m_CurrentLocation = NLLocation.GetInvalidLoc();
		protected NLLocation m_LastLocationAfterManualPan = NLLocation.GetInvalidLoc();

		// Distance of edges from the map widow in pixels
		protected int m_iTopEdge = 0;
		protected int m_iBottomEdge = 0;
		protected int m_iLeftEdge = 0;
		protected int m_iRightEdge = 0;

		// draw flags of map
		protected uint	m_dwDrawFlags;

		protected GCMapGraphicDrawer _graphicDrawer = new GCMapGraphicDrawer();


		/// <summary>Enable/disable to show check-objects in Point-Collection </summary>
		protected bool m_bEnableDrawCheckObjects = false;

		/// <summary>Enable/disable to show the inspection alignment </summary>
		protected bool m_bEnableDrawInspectionAlignment = false;

		public abstract eMapViewMode MapMode { get; }
	#endregion

	#region Public methods
		public GCMap()
		{
		}

		public virtual void AddDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
		{
		}

		public virtual void RemoveDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
		{
		}

		public virtual IEnumerable<IGCMapInputHandler> GetMapOperations()
		{
			return _graphicDrawer.InputHandlers;
		}

		public void StartManualZoom()
		{
			m_AfterManualPan = true;
			m_LastLocationAfterManualPan = NLLocation.GetInvalidLoc();
		}

		/// <summary>
		/// Called before this map is used, to register all the tasks. This method
		/// will be called when this map is constructed. The application may
		/// override this method to create its own map drawing call sequence
		/// in order to make a customized view. But the task array must
		/// have at least the length of 1.
		/// </summary>
		public virtual void Initialize()
		{
			// The temporary-object task runs inside the composite main task. The tap-hold task
			// shares the main task's command task, so both draw through the same command sequence.
			m_MapMainTask = new GCMapDrawCompositeTask();
			m_DrawTemporaryDBTask = new GCMapDrawTemporaryTask();
			m_DrawTemporaryDBTask.SetDataBase(m_MapTemporaryDB);
			m_MapMainTask.InsertTask(m_DrawTemporaryDBTask, null);
			m_TapHoldDrawTask = new GCMapDrawTapHoldTask();
			m_TapHoldDrawTask._commandTask = m_MapMainTask.GetCommandTask();

			//add draw temp db task,command task to main thread of BB
			BlueBerryTaskManager.GetInstance().AppendTask(m_MapMainTask);
			BlueBerryTaskManager.GetInstance().AppendTask(m_TapHoldDrawTask);
			BlueBerryTaskManager.GetInstance().AppendTask(m_MapMainTask.GetCommandTask());
		}

		/// <summary>Cancel the sequence of drawing tasks in the mapTask</summary>
		public virtual void CancelDrawing()
		{
			// CancelDrawing and all zoom and pan methods expect Initialize to have run. The task
			// fields stay null until then.
			m_DrawTemporaryDBTask.Cancel();
			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Cancel();
			m_MapMainTask.Cancel();
		}

		/// <summary>Release the tasks </summary>
		public virtual void Unintialize()
		{
			// The tasks are removed from the manager before being disposed, so the manager never
			// runs a disposed task.
			m_DrawTemporaryDBTask.Dispose();
			// Task runner instance
			BlueBerryTaskManager taskManager = BlueBerryTaskManager.GetInstance();
			taskManager.RemoveTask(m_TapHoldDrawTask);
			taskManager.RemoveTask(m_MapMainTask.GetCommandTask());
			taskManager.RemoveTask(m_MapMainTask);
			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Dispose();
			m_MapMainTask.Dispose();
		}


		/// <summary>Get the logic location.</summary>
		/// <returns>The current location</returns>
		public NLLocation GetCurrentLocation()
		{
			return m_CurrentLocation;
		}

		/// <summary>Set a new logic location.</summary>
		/// <param name="loc">The current location</param>
		/// <param name="dSpeed">The current Speed</param>
		public virtual void SetCurrentLocation(NLLocation loc, double dSpeed)
		{
			// The location is stored even when it is null or invalid, so GetCurrentLocation
			// returns whatever was passed last.
			m_CurrentLocation = loc;

			if (loc == null)
				return;

			if (!m_CurrentLocation.IsValid())
				return;

			// The visible window: client rect shrunk by the edge margins and shifted by the buffer
			// offset, because the transformer works in buffer device coordinates. Its height uses
			// Bottom rather than Height, so a nonzero Top makes it taller than the client area.
			Rectangle rectangle = new Rectangle(
				m_ClientRect.Left + m_iLeftEdge + m_Transformer.GetBufferDeviceX(),
				m_ClientRect.Top + m_iTopEdge + m_Transformer.GetBufferDeviceY(),
				m_ClientRect.Width - m_iLeftEdge - m_iRightEdge,
				m_ClientRect.Bottom - m_iTopEdge - m_iBottomEdge
			);

			// world extent of the visible window
			NLLocation tmpLoc;
			NLExtents extent = new NLExtents();

			m_Transformer.DeviceToWorld(new Point(rectangle.X, rectangle.Y), out tmpLoc);
			extent.AddPoint(tmpLoc);
			m_Transformer.DeviceToWorld(new Point(rectangle.X + rectangle.Width, rectangle.Y), out tmpLoc);
			extent.AddPoint(tmpLoc);
			m_Transformer.DeviceToWorld(new Point(rectangle.X + rectangle.Width, rectangle.Y +
				rectangle.Height), out tmpLoc);
			extent.AddPoint(tmpLoc);
			m_Transformer.DeviceToWorld(new Point(rectangle.X, rectangle.Y +
				rectangle.Height), out tmpLoc);
			extent.AddPoint(tmpLoc);

			// After a manual zoom or pan the view follows the position only once the receiver is
			// inside the chosen view and has moved at least 1.0 world unit from where it was first
			// seen there.
			if (m_AfterManualPan == true)
			{
				// don't center while the location is outside the manually chosen view

				if (!extent.IsPointWithinExtents(m_CurrentLocation))
					return;

				// don't center if not enough distance between this and the last one repaint

				if (m_LastLocationAfterManualPan.IsValid() ==false)
				{
					// The first fix inside the view is only recorded, so one more update is always
					// needed before the view can follow.
					m_LastLocationAfterManualPan = loc;
					return;
				}

				// Inverse gives the distance between the two locations. Fixes closer than 1.0 unit
				// to the recorded one do not move the view.
				if (loc.Inverse(m_LastLocationAfterManualPan) < 1.0)
					return;
			}

			// From here on the view follows the position again until the next StartManualZoom.
			m_LastLocationAfterManualPan = NLLocation.GetInvalidLoc();
			m_AfterManualPan = false;

			NLLocation viewLoc;
			if (!m_Transformer.WorldToView(loc, out viewLoc))
				return;

			// Shrink the window extent by 2% of its size on each axis, so panning starts just
			// before the position reaches the edge. Example: a 100 x 50 extent loses 2 x 1 units,
			// which leaves 96 x 48 if the deflation applies to both sides.
			extent.DeflateExtents(extent.Width * 0.02, extent.Height * 0.02);
			if (!extent.IsPointWithinExtents(m_CurrentLocation))
			{
				// PanToLocation centers the view on the position, not just brings it inside.
				PanToLocation(loc.x, loc.y);
			}
		}

		/// <summary>A method for create active extent for overriding.</summary>
		public virtual NLExtents GetMapExtents()
		{
			return new NLExtents();
		}

		/// <summary>Make the service provider feasible to map. Give a window where they
		/// can draw. It's better that they can save the geometry to the databases for
		/// another reasons like across-platform drawing system, not only computer-based,
		/// such as on CE pocket pc</summary>
		/// <returns>Map graphic provide to other provider to draw them designated window.</returns>
		public IGCMapGraphicDrawer GetGraphicDrawer()
		{
			return m_MapMainTask.GetCommandTask().GraphicDrawer;
		}

		public IGCMapGraphicDrawer GetDirectGraphicDrawer()
		{
			return _graphicDrawer;
		}

		/// <returns>A pointer to map's transformer current using</returns>
		public IGCMapTransformer GetTransformer()
		{
			return m_Transformer;
		}

		/// <returns>A client rectangle </returns>
		public Rectangle GetMapRectangle()
		{
			return m_ClientRect;
		}

		public IMapTemporaryDB GetTemporaryDB()
		{
			return m_MapTemporaryDB;
		}

		public void SetExternalMapExtent(IMapExtent mapExtent)
		{
			m_externalMapExtent = mapExtent;
		}

		public NativeBackgroundBitmap GetBitmapBuffer()
		{
			return m_MapMainTask.GetBitmapBuffer();
		}

		/// <summary>
		/// Builds a separate transformer that shows the full data extent. The current view is left
		/// unchanged. Returns null until the window has a size.
		/// </summary>
		public IGCMapTransformer GetFullExtentTransformer()
		{
			if (m_ClientRect.IsEmpty)
				return null;

			// get data extent

			NLExtents viewExtent = GetMapExtents();

			// surround with border

			viewExtent.AdjustMins(1.0, 1.0);
			viewExtent.AdjustBorder(0.125);

			GCMapTransformer transFullExtent = new GCMapTransformer();
			Rectangle newClientRect = new Rectangle(
				m_ClientRect.Left + m_iLeftEdge,
				m_ClientRect.Top + m_iTopEdge,
				m_ClientRect.Width - m_iLeftEdge - m_iRightEdge,
				m_ClientRect.Bottom - m_iTopEdge - m_iBottomEdge
			);

			// With no data the view falls back to a fixed 10 x 10 world square at the origin.
			if (viewExtent.IsEmpty())
				transFullExtent.ResetView(newClientRect, 0.0, 10.0, 10.0, 0.0);
			else
				transFullExtent.ResetView(newClientRect, viewExtent.Left, viewExtent.Right, viewExtent.Top, viewExtent.Bottom);

			// Read back the world corners of the whole client area, edges included. The view is
			// then reset onto the full client rect, so the margins show extra map instead of blank
			// space.
			NLExtents transFullExtentRect = new NLExtents();
			NLLocation tmpLocation;
			transFullExtent.DeviceToWorld(new Point(0 + transFullExtent.GetBufferDeviceX(), 0 + transFullExtent.GetBufferDeviceY()), out tmpLocation);
			transFullExtentRect.AddPoint(tmpLocation);
			transFullExtent.DeviceToWorld(new Point(0+ m_ClientRect.Width + transFullExtent.GetBufferDeviceX(), 0 + transFullExtent.GetBufferDeviceY()), out tmpLocation);
			transFullExtentRect.AddPoint(tmpLocation);
			transFullExtent.DeviceToWorld(new Point(0 + transFullExtent.GetBufferDeviceX(), 0 + m_ClientRect.Height + transFullExtent.GetBufferDeviceY()), out tmpLocation);
			transFullExtentRect.AddPoint(tmpLocation);
			transFullExtent.DeviceToWorld(new Point(0 + m_ClientRect.Width + transFullExtent.GetBufferDeviceX(), 0 + m_ClientRect.Height + transFullExtent.GetBufferDeviceY()), out tmpLocation);
			transFullExtentRect.AddPoint(tmpLocation);

			transFullExtent.ResetView(m_ClientRect, transFullExtentRect.Left, transFullExtentRect.Right, transFullExtentRect.Top, transFullExtentRect.Bottom);

			return transFullExtent;
		}

		/// <summary>Zoom to current view extent</summary>
		public void ZoomFull(NLExtents extentsExisting, params NLLocation[] locations)
		{
			NLExtents extent = new NLExtents(extentsExisting);
			foreach (NLLocation loc in locations)
			{
				extent.AddPoint(loc);
			}
			if (m_externalMapExtent != null)
				extent.UnionExtents(m_externalMapExtent.GetExtents());

			// Nothing to show: a 20 x 20 square around the origin is used.
			if (extent.IsEmpty())
			{
				extent.Left = -10; extent.Right =
					10; extent.Top = 10; extent.Bottom = -10;
			}
			extent.AdjustMins(1.0, 1.0);
			extent.AdjustBorder(.125);

			if (m_ClientRect.IsEmpty)
			{
				_firstExtent = extent;
				return;
			}

			// The drawing still running uses the old transformer, so it is cancelled before the
			// view changes.
			m_MapMainTask.Cancel();


			Rectangle rectangle = new Rectangle(
				m_ClientRect.Left + m_iLeftEdge,
				m_ClientRect.Top + m_iTopEdge,
				m_ClientRect.Width - m_iLeftEdge - m_iRightEdge,
				m_ClientRect.Bottom - m_iTopEdge - m_iBottomEdge
			);

			// In a geodetic view the transformer takes its view in Mercator coordinates, so the
			// plane extent is fitted through the view coordinates of its corners.
			if (m_Transformer.IsViewInGeodeticCoord())
			{
				NLLocation topLeft, bottomRight;
				m_Transformer.WorldToView(new NLLocation(extent.Left, extent.Top), out topLeft);
				m_Transformer.WorldToView(new NLLocation(extent.Right, extent.Bottom), out bottomRight);
				extent = new NLExtents(topLeft.y, bottomRight.y, topLeft.x, bottomRight.x);
			}

			// Fit to the area inside the edges first, then widen to the full client rect through
			// the corner points below.
			m_Transformer.ResetView(rectangle, extent.Left, extent.Right, extent.Top, extent.Bottom);

			NLExtents rectExtent = new NLExtents();

			NLLocation tmpLocation;
			m_Transformer.DeviceToWorld(new Point(m_Transformer.GetBufferDeviceX(), m_Transformer.GetBufferDeviceY()), out tmpLocation);
			// In a geodetic view the corners are converted from plane to geodetic and then to
			// Mercator coordinates before being collected. The extent is built in those
			// coordinates.
			if (m_Transformer.IsViewInGeodeticCoord())
			{
				double dLat,dLon,dHei;
				m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
				double north = 0; double east = 0; double up = 0;
				m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
				tmpLocation = new NLLocation(east,north,up);

			}
			rectExtent.AddPoint(tmpLocation);
			m_Transformer.DeviceToWorld(new Point(m_Transformer.GetBufferDeviceX(), m_ClientRect.Height + m_Transformer.GetBufferDeviceY()), out tmpLocation);
			if (m_Transformer.IsViewInGeodeticCoord())
			{
				double dLat,dLon,dHei;
				m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
				double north = 0; double east = 0; double up = 0;
				m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
				tmpLocation = new NLLocation(east,north,up);

			}
			rectExtent.AddPoint(tmpLocation);

			m_Transformer.DeviceToWorld(new Point(m_ClientRect.Width + m_Transformer.GetBufferDeviceX(), m_Transformer.GetBufferDeviceY()), out tmpLocation);
			if (m_Transformer.IsViewInGeodeticCoord())
			{
				double dLat,dLon,dHei;
				m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
				double north = 0; double east = 0; double up = 0;
				m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
				tmpLocation = new NLLocation(east,north,up);
			}
			rectExtent.AddPoint(tmpLocation);
			m_Transformer.DeviceToWorld(new Point(m_ClientRect.Width + m_Transformer.GetBufferDeviceX(), m_ClientRect.Height + m_Transformer.GetBufferDeviceY()), out tmpLocation);
				if (m_Transformer.IsViewInGeodeticCoord())
			{
				double dLat,dLon,dHei;
				m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
				double north = 0; double east = 0; double up = 0;
				m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
				tmpLocation = new NLLocation(east,north,up);
			}
			rectExtent.AddPoint(tmpLocation);

			// Reset onto the whole client area with the extent seen by its corners. The margins
			// then show map around the fitted extent.
			m_Transformer.ResetView(m_ClientRect, rectExtent.Left, rectExtent.Right, rectExtent.Top, rectExtent.Bottom);

			Redraw();

			OnZoomChanged();

			// An explicit zoom full cancels any manual-pan state, so the view follows the position
			// again.
			m_LastLocationAfterManualPan = NLLocation.GetInvalidLoc();

			m_AfterManualPan = false;
		}

		/// <summary>
		/// Zoom full with all the points included in the extents.
		/// </summary>
		public virtual void ZoomFull()
		{
			NLExtents extent = GetMapExtents();
			ZoomFull(extent, m_CurrentLocation);
		}

		/// <summary>
		/// Zoom in the current view to scale factor 1.25. 
		/// The map is automatically redrawn after zoom operation. 
		/// </summary>
		public void ZoomIn()
		{
			m_MapMainTask.Cancel();
			// 0.125 is the step handed to the transformer for one zoom in around the client rect.
			m_Transformer.ZoomIn(m_ClientRect, 0.125);
			Redraw();
			OnZoomChanged();
		}

		public void ZoomInRect(Rectangle deviceRect, double scale)
		{
			m_MapMainTask.Cancel();
			m_Transformer.ZoomIn(deviceRect, scale);
			Redraw();
			OnZoomChanged();
		}

		/// <summary>
		/// Zoom out the current view to scale factor 1.25. 
		/// The map is automatically redrawn after Zoom operation.
		/// </summary>
		public void ZoomOut()
		{
			m_MapMainTask.Cancel();
			m_Transformer.ZoomOut(m_ClientRect, 0.125);
			Redraw();
			OnZoomChanged();
		}

		public void ZoomOutRect(Rectangle deviceRect, double scale)
		{
			m_MapMainTask.Cancel();
			m_Transformer.ZoomOut(deviceRect, scale);
			Redraw();
			OnZoomChanged();
		}

		/// <summary>
		/// Move the current view to enclose the current location.
		/// The map is automatically redrawn after Pan operation.
		/// </summary>
		public void PanToCurrentLocation()
		{
			{
				NLLocation pos = m_CurrentLocation;
				if (pos != null)
				{
					if (m_CurrentLocation.IsValid())
						PanToLocation(m_CurrentLocation.x, m_CurrentLocation.y);
				}
			}
		}

		/// <summary>
		/// Zooms to a world extent. Empty extents are ignored without cancelling the drawing.
		/// </summary>
		public void ZoomRect(NLExtents extents)
		{
			if (extents.IsEmpty())
				return;

			m_MapMainTask.Cancel();



			Rectangle rectangle = new Rectangle(
				m_ClientRect.Left + m_iLeftEdge,
				m_ClientRect.Top + m_iTopEdge,
				m_ClientRect.Width - m_iLeftEdge - m_iRightEdge,
				m_ClientRect.Bottom - m_iTopEdge - m_iBottomEdge
			);

			m_Transformer.ZoomRect(rectangle, extents);

			// The corner correction is only needed when margins exist or the view is geodetic.
			// Otherwise ZoomRect already fits the client rect.
			if (m_Transformer.IsViewInGeodeticCoord() ||
				(m_iLeftEdge != 0) || (m_iRightEdge != 0) || (m_iTopEdge != 0) || (m_iBottomEdge != 0))
			{
				NLExtents rectExtent = new NLExtents();
				NLLocation tmpLocation;
				m_Transformer.DeviceToWorld(new Point(m_Transformer.GetBufferDeviceX(), m_Transformer.GetBufferDeviceY()), out tmpLocation);
				if (m_Transformer.IsViewInGeodeticCoord())
				{
					double dLat,dLon,dHei;
					m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
					double north = 0; double east = 0; double up = 0;
					m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
					tmpLocation = new NLLocation(east,north,up);

				}
				rectExtent.AddPoint(tmpLocation);
				// These corners use the last pixel (size - 1), unlike ZoomFull, which uses one
				// past the edge.
				m_Transformer.DeviceToWorld(new Point(m_Transformer.GetBufferDeviceX(), m_ClientRect.Height + m_Transformer.GetBufferDeviceY() - 1), out tmpLocation);
				if (m_Transformer.IsViewInGeodeticCoord())
				{
					double dLat,dLon,dHei;
					m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
					double north = 0; double east = 0; double up = 0;
					m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
					tmpLocation = new NLLocation(east,north,up);

				}
				rectExtent.AddPoint(tmpLocation);

				m_Transformer.DeviceToWorld(new Point(m_ClientRect.Width + m_Transformer.GetBufferDeviceX() - 1, m_Transformer.GetBufferDeviceY()), out tmpLocation);
				if (m_Transformer.IsViewInGeodeticCoord())
				{
					double dLat,dLon,dHei;
					m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
					double north = 0; double east = 0; double up = 0;
					m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
					tmpLocation = new NLLocation(east,north,up);
				}
				rectExtent.AddPoint(tmpLocation);
				m_Transformer.DeviceToWorld(new Point(m_ClientRect.Width + m_Transformer.GetBufferDeviceX() - 1, m_ClientRect.Height + m_Transformer.GetBufferDeviceY() - 1), out tmpLocation);
				if (m_Transformer.IsViewInGeodeticCoord())
				{
					double dLat,dLon,dHei;
					m_Transformer.ConvertPlaneToGeoInGeodeticView(tmpLocation.y,tmpLocation.x,tmpLocation.z,out dLat ,out dLon ,out dHei);
					double north = 0; double east = 0; double up = 0;
					m_Transformer.GeodeticToMercatorCoordinate(dLat,dLon,dHei,out north,out east,out up);
					tmpLocation = new NLLocation(east,north,up);
				}
				rectExtent.AddPoint(tmpLocation);

				m_Transformer.ResetView(m_ClientRect, rectExtent.Left, rectExtent.Right, rectExtent.Top, rectExtent.Bottom);
			}

			Redraw();

			OnZoomChanged();
		}

		/// <summary>
		/// Zooms to a rectangle given in device pixels. It is widened to the aspect ratio of the
		/// inner area, keeping its center.
		/// </summary>
		public void ZoomRect(Rectangle zoomRect)
		{
			// calc center

			double dCenterX = (zoomRect.Left + zoomRect.Right) / 2.0;
			double dCenterY = (zoomRect.Top + zoomRect.Bottom) / 2.0;

			// calc required resolution

			double dResolutionX = (double) zoomRect.Width / (m_ClientRect.Width -
				m_iLeftEdge - m_iRightEdge);
			double dResolutionY = (double) zoomRect.Height / (m_ClientRect.Bottom -
				m_iTopEdge - m_iBottomEdge);

			// calc required extent in device pixels

			Rectangle devExtent = new Rectangle(
				(int)(dCenterX - m_ClientRect.Width * dResolutionX/2), 
				(int)(dCenterY - m_ClientRect.Height * dResolutionY/2),
				(int)(m_ClientRect.Width * dResolutionX),
				(int)(m_ClientRect.Height * dResolutionY)
			);

			zoomRect = devExtent;

			NLExtents extents = new NLExtents();

			// Convert Rotated view information to normal view information
			if (m_Transformer.IsRotating())
			{
				NLLocation locCenter;
				// The center is mapped through the rotated transformer, so the new view keeps what
				// is under the rect's center.
				m_Transformer.DeviceToView(new Point((int) dCenterX + m_Transformer.GetBufferDeviceX(), (int) dCenterY + m_Transformer.GetBufferDeviceY()), out locCenter);

				IGCMapTransformer normalTransformer = m_Transformer.Clone();
				normalTransformer.SetRotation(false);

				NLLocation locTopLeft; NLLocation locBottomRight;
				normalTransformer.DeviceToView(new Point(zoomRect.Left + m_Transformer.GetBufferDeviceX(), zoomRect.Top + m_Transformer.GetBufferDeviceY()), out locTopLeft);
				normalTransformer.DeviceToView(new Point(zoomRect.Right + m_Transformer.GetBufferDeviceX(), zoomRect.Bottom + m_Transformer.GetBufferDeviceY()), out locBottomRight);
	
				extents.AddPoint(locTopLeft);
				extents.AddPoint(locBottomRight);

				// keep the size, centered at the rotated center
				double dWidthOffset = extents.Width / 2;
				double dHeightOffset = extents.Height / 2;

				extents.m_dLeft   = locCenter.x - dWidthOffset;
				extents.m_dRight  = locCenter.x + dWidthOffset;
				extents.m_dTop    = locCenter.y + dHeightOffset;
				extents.m_dBottom = locCenter.y - dHeightOffset;
			}
			else
			{
				NLLocation locTopLeft; NLLocation locBottomRight;
				m_Transformer.DeviceToView(new Point(zoomRect.Left + m_Transformer.GetBufferDeviceX(), zoomRect.Top + m_Transformer.GetBufferDeviceY()), out locTopLeft);
				m_Transformer.DeviceToView(new Point(zoomRect.Right + m_Transformer.GetBufferDeviceX(), zoomRect.Bottom + m_Transformer.GetBufferDeviceY()), out locBottomRight);	
				
				extents.AddPoint(locTopLeft);
				extents.AddPoint(locBottomRight);
			}

			// A degenerate rect gives an empty extent and leaves the view unchanged, without
			// cancelling the drawing.
			if (extents.IsEmpty())
				return;

			m_MapMainTask.Cancel();

			m_Transformer.ZoomRect(m_ClientRect, extents);

			Redraw();

			OnZoomChanged();
		}

		/// <summary>
		/// Pan the current view by distances. 
		/// The map is automatically redrawn after Pan operation.
		/// </summary>
		/// <param name="right"> right distance </param>
		/// <param name="up"> up distance </param>
		public void Pan(double right, double up)
		{
			m_MapMainTask.Cancel();
			m_Transformer.Pan(m_ClientRect, right, up);
			Redraw();
			OnZoomChanged();
		}

		/// <summary>
		/// Pan the current view by distances. 
		/// The map is automatically redrawn after Pan operation.
		/// </summary>
		/// <param name="right"> right distance </param>
		/// <param name="up"> up distance </param>
		public void PanWithoutBlankWindow(double right, double up, int panX, int panY)
		{
			m_MapMainTask.Cancel();
			m_Transformer.Pan(m_ClientRect, right, up);
			RedrawWithoutBlankWindow(panX, panY);
			OnZoomChanged();
		}

		/// <summary>
		/// Center the current view at the location. 
		/// The map is automatically redrawn after Pan operation.
		/// </summary>
		/// <param name="locX"> X locatation </param>
		/// <param name="locY"> Y location </param>
		public void PanToLocation(double locX, double locY)
		{
			// don't pan if location is missing
			// Notelib does not designate missing values as doubles to be NaN
			// workaround: one value must be missing
			if (NLConstants.IsMissingValue(locX) || NLConstants.IsMissingValue(locY))
				return;

			NLLocation panLocation = new NLLocation(locX, locY);
			double cr_x; // current center
			double cr_y;
			double dCenter_x; // display center location
			double dCenter_y; // display center location
			double numDx; // number of pixels to center in x
			double numDy; // number of pixels to center in y


			GetCenter(out cr_x, out cr_y);


			NLLocation dispCenter;

			// The pan offset is measured in view coordinates, so it also holds for a rotated or
			// mirrored view.
			m_Transformer.WorldToView(panLocation,out dispCenter); 

			dCenter_x = dispCenter.x;
			dCenter_y = dispCenter.y;
			numDx = dCenter_x - cr_x;
			numDy = dCenter_y - cr_y;

			// Example: view center (100, 50) and target (130, 40) give a pan of (30, -10).
			Pan(numDx, numDy);
		}

		/// <summary>
		/// The method calculates the current center location of the map.
		/// </summary>
		/// <param name="locX"> X location </param>
		/// <param name="locY"> Y location </param>
		public void GetCenter(out double locX, out double locY)
		{
			double left,right,top,bottom;

			m_Transformer.GetViewRect(out left,out right,out top,out bottom);
			locX = (left + right)/2;
			locY = (top + bottom)/2;
		}

		/// <summary>Make the map redraw itself</summary>
		public virtual void Redraw()
		{
			// While inactive the redraw is only remembered. Setting Active to true performs it.
			if (!_bIsActive)
			{
				_bRedrawAfterActivate = true;
				return;
			}

			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Cancel();

			m_MapMainTask.SetTransformer(m_Transformer,m_ClientRect.Width,m_ClientRect.Height);

			m_MapMainTask.Start();
		}

		/// <summary>Redraw the map without display a blank screen during drawing</summary>
		public virtual void RedrawWithoutBlankWindow(int panX, int panY)
		{
			if (!_bIsActive)
			{
				_bRedrawAfterActivate = true;
				return;
			}

			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Cancel();

			m_MapMainTask.SetTransformer(m_Transformer,m_ClientRect.Width,m_ClientRect.Height);

			m_MapMainTask.StartWithoutBlankWindow(panX, panY);
		}

		/// <summary> Sets map control that in shich map drawings are performed.</summary>
		/// <param name="width"> map width</param>
		/// <param name="height">map height </param>
		public void SetWindowControl(IGCUIControl mapControl, int width, int height)
		{
			// A zero size would give a degenerate transformer, so such resizes are ignored and the
			// old size is kept.
			if (width != 0 && height != 0)
			{
				double left,right,top,bottom;

				m_Transformer.GetViewRect(out left,out right,out top,out bottom);

				m_ClientRect.Width = width;
				m_ClientRect.Height = height;
				// Keeps the same world rectangle on the new window size. Top and bottom are passed
				// in the order ResetView expects, which is swapped compared with GetViewRect.
				m_Transformer.ResetView(m_ClientRect,left,right,bottom,top);

				m_MapMainTask.SetWindowControl(mapControl, width, height, m_Transformer.GetBufferDeviceX(), m_Transformer.GetBufferDeviceY());
			}
		}

		public void OutputBitmap(Graphics g, int destX, int destY)
		{
			// Raster code for a plain source copy.
			const uint SRCCOPY = 0x00CC0020;

			IntPtr bufferHdc = GetBitmapBuffer().GetHDC();
			if (bufferHdc == IntPtr.Zero)
				return;

			int srcY, srcX;

			using (NativeDeviceContext hdc = new NativeDeviceContext())
			{
				IntPtr graphicsHandle = g.GetHdc();

				hdc.Attach(graphicsHandle);

				srcX = 0;

				// The buffer is bigger than the window by the buffer offset. A negative
				// destination is turned into a source offset inside the buffer instead of a
				// clipped position.
				destX -= m_Transformer.GetBufferDeviceX();
				destY -= m_Transformer.GetBufferDeviceY();

				if (destX < 0)
				{
					srcX = -destX;
					destX = 0;
				}

				srcY = 0;

				if (destY < 0)
				{
					srcY = -destY;
					destY = 0;
				}

				hdc.BitBlt(
					destX,
					destY,
					m_ClientRect.Width,
					m_ClientRect.Height,
					bufferHdc,
					srcX,
					srcY,
					SRCCOPY
				);

				// The direct drawer paints straight onto the window above the copied buffer, so
				// its graphics are redrawn on every output.
				if (!_graphicDrawer.IsEmpty() && 
					hdc.m_hDC != System.IntPtr.Zero)
				{
					_graphicDrawer.SetDeviceContext(hdc.m_hDC);
					_graphicDrawer.SetTransformer(m_Transformer, m_ClientRect.Width, m_ClientRect.Height);

					_graphicDrawer.SetupDrawing();
					_graphicDrawer.Draw();
					_graphicDrawer.FinishDrawing();
				}

				// Detach before releasing, so disposing the native context does not free the
				// handle owned by Graphics.
				hdc.Detach();
				g.ReleaseHdc(graphicsHandle);
			}

		}

		public void DrawTapAndHoldCircle(System.Drawing.Point pickedPoint, System.Action<NLLocation> tapAction)
		{
			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Cancel();

			// The tapped point is moved into buffer coordinates, like all points the tasks
			// receive.
			m_TapHoldDrawTask._tappedPoint = new System.Drawing.Point(pickedPoint.X + m_Transformer.GetBufferDeviceX(), pickedPoint.Y + m_Transformer.GetBufferDeviceY());

			m_TapHoldDrawTask.m_action = tapAction;

			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Start();
		}

		public void ClearTapAndHoldCircle()
		{
			((BlueBerryTask.BlueBerryTask)m_TapHoldDrawTask).Cancel();
			((BlueBerryTask.BlueBerryTask)m_MapMainTask.GetCommandTask()).Start();
		}

		/// <summary>
		/// Make the map update one section of map.
		/// But the section of current screen will be cleared. 
		/// </summary>
		/// <param name="rect"> the updated area</param>
		public void UpdateScreen(Rectangle rect, bool bHasBlankWindow)
		{
			if (!rect.IsEmpty)
				m_MapMainTask.GetCommandTask().AddUpdateRectangle(rect);
			else
				m_MapMainTask.GetCommandTask().AddUpdateRectangle(m_ClientRect);
			if (bHasBlankWindow)
				m_MapMainTask.GetCommandTask().StartWithBlankWindow();
			else
				m_MapMainTask.GetCommandTask().StartWithoutBlankWindow();
		}

		/// <summary>
		/// Make the map update one section without the section of current screen to be clear.
		/// </summary>
		/// <param name="rect"> the updated area</param>
		public void RedrawTemporaryObjects(Rectangle rect, bool bUninterruptible)
		{
			// Only started when the temporary task is idle. Requests made while it runs are
			// dropped, not queued.
			if (m_DrawTemporaryDBTask.Status != BlueBerryTaskStatus.Undefined)
				return;

			if (rect.IsEmpty)
				m_MapMainTask.GetCommandTask().AddUpdateRectangle(m_ClientRect);
			else
				m_MapMainTask.GetCommandTask().AddUpdateRectangle(rect);

			m_DrawTemporaryDBTask.Uninterruptible = bUninterruptible;
			// The temporary objects are drawn by the task manager after the command task has
			// started, through this delegate, using the transformer current at that time.
			BlueBerryTaskManager.GetInstance().StartDrawTempObjectTaskDelegate =
				delegate()
				{
					m_DrawTemporaryDBTask.StartDraw(m_Transformer, m_MapMainTask.GetCommandTask());
				};

			((BlueBerryTask.BlueBerryTask)m_MapMainTask.GetCommandTask()).Start();
		}
	#endregion

	#region Public virtual methods
		public virtual void UpdateAvoidanceZoneTolerance(double dAvoidanceZoneTolerance)
		{
		}

		public virtual bool CreateAvoidanceZones(object internalObject)
		{
			return false;
		}

		public virtual bool CreateWarningZones(double dAvoidanceZoneTolerance)
		{
			return false;
		}

		public virtual int        GPSPositionUpdated(NLLocation location)
		{
			return (-1);
		}
		public virtual bool SetUnits(int iSurveyUnits)
		{
			return false;
		}
		public virtual bool SuspendAvoidanceZone
		{
			set{}
			get{return false;}
		}
		public virtual bool EnableAvoidanceFlash
		{
			set{}
			get{return false;}
		}
		public virtual bool EnableFlashZone
		{
			set{}
			get{return false;}
		}

		public virtual void SuspendAvoidanceZoneOperation(bool bSuspend)
		{
		}

		public virtual void SetExtents(double top, double bottom, double left , double right)
		{
		}

		public virtual void DrawFlashZone(bool bFlashZoneNow)
		{
		}

		/// <summary>
		/// Turning active on performs a zoom full once on the first display, using an extent stored
		/// while the window had no size. Later activations only do a redraw that was postponed.
		/// </summary>
		public bool Active
		{
			set
			{
				_bIsActive = value;
				if (_bIsActive)
				{
					// draw when map is active/visible again
					if (_bZoomFullWhenDisplay)
					{
						if (!_firstExtent.IsEmpty())
							ZoomFull(_firstExtent);
						else
							ZoomFull();
						_bZoomFullWhenDisplay = false;
					}
					else
					{
						if (_bRedrawAfterActivate)
						{
							Redraw();
						}
					}
					_bRedrawAfterActivate = false;
				}
			}
			get {
				return _bIsActive;
			}
		}
		/// <summary>
		// zoom changed - to make a start for order-dependent actions of single maps
		/// </summary>
		public virtual void OnZoomChanged()
		{
		}

	#endregion

	#region Public methods
		public bool IsDrawing()
		{
			if (m_MapMainTask == null)
				return false;
			if (m_MapMainTask.IsDrawing())
				return true;

			return false;
		}

		public void SetViewInGeodeticCoord(PlaneToGeoDelegate plane2geoFunc, GeoToPlaneDelegate geo2planeFunc)
		{
			m_Transformer.SetViewInGeodeticCoord(plane2geoFunc, geo2planeFunc);
		}

		/// <summary>
		/// Continuous update is only set while no main drawing is running.
		/// </summary>
		public void SetContinuousUpdate()
		{
			if (!IsDrawing())
				m_MapMainTask.GetCommandTask().SetContinuousUpdate();
		}

		public void SetBuffer(double dBuffer)
		{
			if (m_Transformer != null)
				m_Transformer.SetBuffer(dBuffer);
		}
		public void SetTopEdge(int iTopEdge)
		{
			m_iTopEdge = iTopEdge;
		}

		public int BottomEdge
		{
			set{m_iBottomEdge = value;}
			get{return m_iBottomEdge;}
		}
		public int LeftEdge
		{
			set{m_iLeftEdge = value;}
			get{return m_iLeftEdge;}
		}
		public int RightEdge
		{
			set{m_iRightEdge = value;}
			get{return m_iRightEdge;}
		}

		public int TopEdge
		{
			set{m_iTopEdge = value;}
			get{return m_iTopEdge;}
		}

		/// <summary>
		/// Drawing is cancelled first, because running tasks still write to the buffers being
		/// reset.
		/// </summary>
		public virtual void ResetBuffer()
		{
			CancelDrawing();
			m_DrawTemporaryDBTask.ResetBuffer();
			m_MapMainTask.ResetBuffer();
		}

		/// <summary>Rotate the map by a given angle </summary>
		/// <param name="dAngle"> the degree of rotation angle, with respect to true north </param>
		/// <param name="locCenter"> the center of rotation </param>
		public void Rotate(double dAngle, NLLocation locCenter, bool bChangedToRotate)
		{
			if (NLConstants.IsMissingValue(dAngle))
				return;

			// a change to rotation triggers a full redraw as well, otherwise
			// the data stays stale at low zoom levels
			if (bChangedToRotate || NLConstants.IsMissingValue(m_dRotationAngle) || Math.Abs(NLMath.Mod2PI(m_dRotationAngle) - NLMath.Mod2PI(dAngle)) >= NLMath.DEG2RAD(5.0))
			{
				m_dRotationAngle = dAngle;
				m_MapMainTask.Cancel();
				m_Transformer.SetRotationAngle(dAngle, locCenter.x, locCenter.y);
				m_MapMainTask.SetTransformer(m_Transformer,m_ClientRect.Width,m_ClientRect.Height);

				Redraw();
			}
		}

		/// <summary>
		/// Resets the stored angle to the missing value, so the next Rotate always applies its
		/// angle. The map is not redrawn here.
		/// </summary>
		public void SetRotation(bool bRotation)
		{
			m_MapMainTask.Cancel();
			m_Transformer.SetRotation(bRotation);
			m_dRotationAngle = NLConstants.MissingValue;
			m_bIsRotating = bRotation;
			
			m_MapMainTask.SetTransformer(m_Transformer,m_ClientRect.Width,m_ClientRect.Height);
		}

		/// <summary>
		/// Returns whether the map is rotating.
		/// </summary>
		public bool IsRotating()
		{
			return m_bIsRotating;
		}

		/// <summary>
		// Set the map to be mirror
		/// </summary>
		/// <param name="bMirror"></param>
		public void SetMirror(bool bMirror,MapAxis axis)
		{
			// Mirroring only updates the transformer. The caller has to redraw.
			m_MapMainTask.Cancel();
			m_Transformer.SetMirror(bMirror,axis);
			m_MapMainTask.SetTransformer(m_Transformer,m_ClientRect.Width,m_ClientRect.Height);
		}

		/// <summary>
		/// Returns the current map extent.
		/// </summary>
		/// <returns> the current map extent. </returns>
		public NLExtents GetCurrentMapExtent()
		{
			// Returns null only when there is no transformer.
			NLExtents mapExtent = null;

			if (m_Transformer != null)
			{
				mapExtent = m_Transformer.GetViewExtent();
			}

			return mapExtent;
		}

		/// <summary>
		/// Sets the current map extent.
		/// </summary>
		/// <param name="extent"> the extent of the map </param>
		public void SetCurrentMapExtent(NLExtents extent)
		{
			// Changes the view without cancelling or redrawing, and without edge margins.
			m_Transformer.ZoomRect(m_ClientRect, extent);
		}


		public virtual bool EnableDrawCheckObjects
		{
			set
			{
				m_bEnableDrawCheckObjects = value;
			}

			get
			{
				return m_bEnableDrawCheckObjects;
			}
		}


		public virtual bool EnableDrawInspectionAlignment
		{
			set
			{
				m_bEnableDrawInspectionAlignment = value;
			}

			get
			{
				return m_bEnableDrawInspectionAlignment;
			}
		}
	#endregion
	}
}
