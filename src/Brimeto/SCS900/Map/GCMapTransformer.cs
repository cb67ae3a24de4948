/*
 * Wraps a native map transformer to convert points between world, view and device (pixel)
 * coordinates, and to hold the view state: extent, rotation, mirroring, buffer margin and an
 * optional geodetic view. Most conversions copy managed coordinates into native location or point
 * objects, call the native transformer, read the result back and then dispose the native objects.
 * Zoom, pan and offset resets read the current extent through GetViewRect, adjust it and push it
 * back through ResetView. Rotation, buffer and geodetic settings are also cached in managed
 * fields, so the getters and Clone can return them without querying the native side.
 */
using System;
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Map;
using System.Drawing;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
	public class GCMapTransformer : IGCMapTransformer
	{

		protected bool m_bIsRotating = false;
		/// <summary>
		/// Starts at Math.PI and changes only through SetRotationAngle. It holds the last angle
		/// passed in, not a value read back from the native transformer.
		/// </summary>
		protected double m_dRotationAngle = Math.PI;
		/// <summary>
		/// Cached copy of the ratio passed to BufferRatio, returned by GetBuffer and copied by
		/// Clone.
		/// </summary>
		protected double m_Buffer = 0;
		/// <summary>
		/// Created in the constructor and replaced by a copy in Clone. The null checks in the
		/// conversion methods guard this field.
		/// </summary>
		protected NativeMapTransformer	m_transformer;

        /// <summary>
        /// The wrappers built in SetViewInGeodeticCoord and handed to the native transformer.
        /// ConvertPlaneToGeoInGeodeticView also invokes the plane-to-geo one directly.
        /// </summary>
        protected CoordinateTransformDelegate	m_PlaneToGeoDelegate;
        protected CoordinateTransformDelegate	m_GeoToPlaneDelegate;

		/// <summary>
		/// Set to true only by SetViewInGeodeticCoord. No method in this class sets it back to
		/// false.
		/// </summary>
		protected bool	m_bViewInGeo = false;

        /// <summary>
        /// Record the last values passed to SetMirror for each axis.
        /// </summary>
        protected bool m_bMirrorX = false;
        protected bool m_bMirrorY = false;

		public GCMapTransformer()
		{
			//create the native transform
			m_transformer = new NativeMapTransformer();

			//reset the view to its default status
			NativeRect	ntRect = new NativeRect();

            // The default device area is 100 by 100 pixels and the view runs 0..10 on both axes,
            // so one view unit spans 10 pixels. ResetView takes maxY before minY, which is why 10
            // comes before 0.
            ntRect.left		= ntRect.top	= 0;
			ntRect.right	= ntRect.bottom	= 100;

			m_transformer.ResetView(ntRect, 0, 10, 10, 0);
		}

		public bool IsRotating()
		{
			return m_bIsRotating;
		}

		public double GetRotationAngle()
		{
			return m_dRotationAngle;
		}

		public void SetRotation(bool bRotation) 
		{
			m_transformer.SetRotation(bRotation); 

			// to mark the rotation status...
			m_bIsRotating = bRotation;
		}

		public void SetRotationAngle(double dAngle, double x, double y)
		{
			// Only the angle is cached; the x, y pair goes to the native call alone.
			m_transformer.SetRotationAngle(dAngle, x, y); 

			// to record the rotation angle...
			m_dRotationAngle = dAngle;
		}

		public void SetMirror(bool bMirror, MapAxis axis)
		{
			// Any axis value other than MirrorX falls through to the Y branch.
			switch (axis)
			{
				case MapAxis.MirrorX:
					m_transformer.MirrorX ( bMirror );
					m_bMirrorX = bMirror;
					break;

				default:
					m_transformer.MirrorY ( bMirror );
					m_bMirrorY = bMirror;
					break;
			}
		}

		public bool IsViewInGeodeticCoord()
		{
			return m_bViewInGeo;	
		}

		public bool ConvertPlaneToGeoInGeodeticView 
			( 
			double dNorth, 
			double dEast, 
			double dElev, 
			out double dLat, 
			out double dLon, 
			out double dHt 
			)
		{
			// The outs are zeroed first so they are assigned even when the short-circuit returns
			// false. In that case the delegate is not invoked, so it can be null while the
			// geodetic view is off.
			dLat = dLon = dHt = 0;

			return 
				m_bViewInGeo && 
				m_PlaneToGeoDelegate.Invoke(dNorth, dEast, dElev, out dLat, out dLon, out dHt);
		}

		public void SetViewInGeodeticCoord ( PlaneToGeoDelegate plane2geoFunc, GeoToPlaneDelegate geo2planeFunc)
		{
			m_bViewInGeo = true;

			m_transformer.SetViewInGeodeticCoord ( true );

			// The managed delegates are wrapped once, and the same wrapper instances are both
			// stored and given to the native transformer.
			m_PlaneToGeoDelegate = new CoordinateTransformDelegate ( plane2geoFunc );
			m_GeoToPlaneDelegate = new CoordinateTransformDelegate ( geo2planeFunc );

			m_transformer.SetProjectionTransformer ( m_PlaneToGeoDelegate, m_GeoToPlaneDelegate );
		}

		public bool WorldToView(NLLocation sourceLoc, out NLLocation targetLoc)
		{
			if ( m_transformer == null )
			{
				targetLoc = NLLocation.GetInvalidLoc();
				return false;
			}

			NativeLocation	_ntSrcLoc		= new NativeLocation();
			_ntSrcLoc.SetLocation	(sourceLoc.x, sourceLoc.y, sourceLoc.z);

			double	Latitude, Longitude, Elevation;

			NativeLocation	_ntTargetLoc	= new NativeLocation();
			// The native call fills the target object in place. Its three components are read back
			// despite the lat/lon names.
			m_transformer.WorldToView ( _ntSrcLoc, _ntTargetLoc );

			_ntTargetLoc.GetPosition ( out Latitude, out Longitude, out Elevation );
			targetLoc = new NLLocation	( Latitude, Longitude, Elevation);

			_ntSrcLoc.Dispose();
			_ntTargetLoc.Dispose();

			return true;
		}

		public bool ViewToWorld(NLLocation sourceLoc, out NLLocation targetLoc)
		{
			if ( m_transformer == null )
			{
				targetLoc = NLLocation.GetInvalidLoc();
				return false;
			}

			double	Latitude, Longitude, Elevation;

			// Only x and y are passed, so the source z has no effect. The native call returns a
			// new location object, which is disposed below.
			NativeLocation	_ntTargetLoc	= 
				m_transformer.ViewToWorld ( sourceLoc.x, sourceLoc.y );

			_ntTargetLoc.GetPosition ( out Latitude, out Longitude, out Elevation );
			targetLoc = new NLLocation ( Latitude, Longitude, Elevation);

			_ntTargetLoc.Dispose();

			return true;
		}

		public bool WorldToDevice(NLLocation sourceLoc, out Point targetLoc)
		{
			targetLoc = new Point();

			if ( m_transformer == null )
				return false;

			int targetX, targetY;

			// The source z is ignored.
			m_transformer.WorldToDevice ( sourceLoc.x, sourceLoc.y,out targetX, out targetY);
			targetLoc.X = targetX;
			targetLoc.Y = targetY;

			return true;
		}

		public bool ViewToDevice ( NLExtents sourceExtent, out Rectangle targetRect)
		{
			targetRect = new Rectangle();

			if ( m_transformer == null )
				return false;

			NativeLocation	_ntSourceLoc_0 = new NativeLocation	 ();

			_ntSourceLoc_0.SetLocation ( sourceExtent.Left, sourceExtent.Top, 0);
			NativePoint	_nt0	= m_transformer.ViewToDevice ( _ntSourceLoc_0 );

			NativeLocation	_ntSourceLoc_1 = new NativeLocation	 ();
			_ntSourceLoc_1.SetLocation ( sourceExtent.Right, sourceExtent.Bottom, 0);

			NativePoint _nt1	= m_transformer.ViewToDevice ( _ntSourceLoc_1 );

			// The two opposite corners are mapped separately and then normalized, so the rectangle
			// has a positive size in whichever direction the axes run. Example: corners that map
			// to (80,10) and (20,60) give X=20, Y=10, Width=60, Height=50.
			int		iXMin	= Math.Min ( _nt0.x, _nt1.x);
			int		iYMin	= Math.Min ( _nt0.y, _nt1.y);

			targetRect.X		= iXMin;
			targetRect.Y		= iYMin;

			targetRect.Width	= Math.Abs ( _nt0.x - _nt1.x );
			targetRect.Height	= Math.Abs ( _nt0.y - _nt1.y );

			_ntSourceLoc_0.Dispose();
			_nt0.Dispose();

			_ntSourceLoc_1.Dispose();
			_nt1.Dispose();

			return true;
		}

		public bool DeviceToWorld(Point sourceLoc, out NLLocation targetLoc)
		{
			if ( m_transformer == null )
			{
				targetLoc = NLLocation.GetInvalidLoc();
				return false;
			}

			NativePoint _ntSourceLoc	= new NativePoint();
			_ntSourceLoc.x				= sourceLoc.X;
			_ntSourceLoc.y				= sourceLoc.Y;
				
			NativeLocation	_ntTargetLoc = m_transformer.DeviceToWorld	( _ntSourceLoc );
			
			double	Latitude, Longitude, Elevation;
			_ntTargetLoc.GetPosition					( out Latitude, out Longitude, out Elevation );

			targetLoc = new NLLocation					( Latitude, Longitude, Elevation);

			_ntSourceLoc.Dispose();
			_ntTargetLoc.Dispose();

			return true;
		}

		public bool ViewToDevice(NLLocation sourceLoc, out Point targetLoc)
		{
			// Unlike its sibling methods, this one has no null check on the native transformer
			// before using it.
			targetLoc = new Point();

			NativeLocation	pNativeLocation = new NativeLocation();
			pNativeLocation.SetLocation(sourceLoc.x, sourceLoc.y, sourceLoc.z);

			NativePoint _pPoint;

			_pPoint = m_transformer.ViewToDevice(pNativeLocation);

			targetLoc.X = _pPoint.x;
			targetLoc.Y = _pPoint.y;

			_pPoint.Dispose();
			pNativeLocation.Dispose();

			return true;
		}

		public bool DeviceToView(Point sourceLoc, out NLLocation targetLoc)
		{
			if ( m_transformer == null )
			{
				targetLoc = NLLocation.GetInvalidLoc();
				return false;
			}

			NativePoint _ntSourceLoc	= new NativePoint();
			_ntSourceLoc.x				= sourceLoc.X;
			_ntSourceLoc.y				= sourceLoc.Y;
				
			double	dX, dY;
			m_transformer.DeviceToView	( _ntSourceLoc, out dX, out dY );

			// Device-to-view yields only x and y, so z is set to NLConstants.MissingValue.
			targetLoc	=	new NLLocation					( dX, dY, NLConstants.MissingValue);

			_ntSourceLoc.Dispose();

			return true;
		}

		public void ResetView(Rectangle deviceRect, double dMinViewX, double dMaxViewX, double dMaxViewY, double dMinViewY)
		{	
			NativeRect				ntDeviceRect;
	
			ntDeviceRect			= new NativeRect();
			ntDeviceRect.left		= deviceRect.Left;
			ntDeviceRect.top		= deviceRect.Top;
			ntDeviceRect.right		= deviceRect.Right;
			ntDeviceRect.bottom		= deviceRect.Bottom;

			// The native call takes maxY before minY; callers must keep that order.
			m_transformer.ResetView	( ntDeviceRect, dMinViewX, dMaxViewX, dMaxViewY, dMinViewY);
			ntDeviceRect.Dispose	();
		}

		public void ResetWithOffset(Rectangle deviceRect, Point point1, Point point2)
		{
            NLLocation ptFrom;
            // Both device points are converted to view units, and the whole extent shifts by their
            // difference. Example: point1 maps to (5,5) and point2 to (7,4), so X moves by +2 and
            // Y by -1.
            DeviceToView(point1, out ptFrom);
            NLLocation ptTo;
            DeviceToView(point2, out ptTo);

            double dMinViewX;
            double dMaxViewX;
            double dMinViewY;
            double dMaxViewY;
            GetViewRect(out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
            ResetView(deviceRect, dMinViewX + (ptTo.x - ptFrom.x), dMaxViewX + (ptTo.x - ptFrom.x),
                                  dMaxViewY + (ptTo.y - ptFrom.y), dMinViewY + (ptTo.y - ptFrom.y));
		}

		public void GetViewRect (out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY) 
		{		
			// The four outs are passed straight through in minX, maxX, minY, maxY order.
			m_transformer.GetViewExtent ( out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY );
		}

		public void GetViewableDeviceRect(out Rectangle deviceRect)
		{
			NativeRect ntRect = new NativeRect();

			m_transformer.GetAdjustedDeviceRect(ntRect);

			// Subtracting the buffer shifts the adjusted rectangle into viewable-device
			// coordinates, the same offset that ViewableDeviceToView adds back and
			// ViewToViewableDevice removes.
			deviceRect = Rectangle.FromLTRB ( ntRect.left - m_transformer.GetBufferDeviceX (),
											  ntRect.top  - m_transformer.GetBufferDeviceY (),
											  ntRect.right - m_transformer.GetBufferDeviceX (),
											  ntRect.bottom - m_transformer.GetBufferDeviceY ()
											  );

			ntRect.Dispose();
		}

		public bool ViewableDeviceToView(Point sourceLoc, out NLLocation targetLoc)
		{
			if ( m_transformer == null )
			{
				targetLoc = NLLocation.GetInvalidLoc();
				return false;
			}

			NativePoint _ntSourceLoc	= new NativePoint();
			// Viewable-device points lie inside the buffer margin, so the buffer is added back to
			// get full device coordinates.
			_ntSourceLoc.x				= sourceLoc.X + m_transformer.GetBufferDeviceX ();
			_ntSourceLoc.y				= sourceLoc.Y + m_transformer.GetBufferDeviceY ();
				
			double	dX, dY;
			m_transformer.DeviceToView	( _ntSourceLoc, out dX, out dY );

			targetLoc	= new NLLocation ( dX, dY, NLConstants.MissingValue);

			_ntSourceLoc.Dispose();

			return true;
		}

		public bool ViewToViewableDevice(NLLocation sourceLoc, out Point targetLoc)
		{
			targetLoc = new Point();

			if ( m_transformer == null )
			{
				return false;
			}

			NativeLocation	pNativeLocation = new NativeLocation();
			pNativeLocation.SetLocation(sourceLoc.x, sourceLoc.y, sourceLoc.z);

			NativePoint _pPoint;

			_pPoint			= m_transformer.ViewToDevice(pNativeLocation);

			targetLoc.X		= _pPoint.x - m_transformer.GetBufferDeviceX ();
			targetLoc.Y		= _pPoint.y - m_transformer.GetBufferDeviceY ();

			_pPoint.Dispose ();
			pNativeLocation.Dispose();

			return true;
		}

		public void ZoomIn(Rectangle deviceRect, double scale)
		{	
			double dMinViewX;
			double dMaxViewX;
			double dMinViewY;
			double dMaxViewY;

			GetViewRect(out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
			
			double	dWidth =  Math.Abs ( dMaxViewX - dMinViewX );

			// Scale is the fraction of the width taken off each side. Example: width 100 and scale
			// 0.1 move min up 10 and max down 10, leaving 80. A scale of 0.5 collapses the extent
			// to zero width, and anything above that reverses it.
			dMinViewX += dWidth * scale;
			dMaxViewX -= dWidth * scale;

			double	dHeight =  Math.Abs ( dMaxViewY - dMinViewY );

			dMinViewY += dHeight * scale;
			dMaxViewY -= dHeight * scale;

			ResetView ( deviceRect, dMinViewX, dMaxViewX, dMaxViewY, dMinViewY );
		}

		public void ZoomOut(Rectangle deviceRect, double scale)
		{
			double dMinViewX;
			double dMaxViewX;
			double dMinViewY;
			double dMaxViewY;

			GetViewRect(out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
			
			double	dWidth =  Math.Abs ( dMaxViewX - dMinViewX );

			// Example: width 100 and scale 0.1 grow the extent by 10 on each side, to 120.
			dMinViewX -= dWidth * scale;
			dMaxViewX += dWidth * scale;

			double	dHeight =  Math.Abs ( dMaxViewY - dMinViewY );

			dMinViewY -= dHeight * scale;
			dMaxViewY += dHeight * scale;

			ResetView ( deviceRect, dMinViewX, dMaxViewX, dMaxViewY, dMinViewY );
		}

		public void ZoomRect(Rectangle deviceRect, NLExtents extents)
		{
			// The extents' Top is passed as maxY and Bottom as minY.
			ResetView(deviceRect, extents.Left, extents.Right, extents.Top, extents.Bottom);
		}

		public void Pan(Rectangle deviceRect, double right, double up)
		{
			double dMinViewX;
			double dMaxViewX;
			double dMinViewY;
			double dMaxViewY;

			GetViewRect(out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);

            // Right and up are in view units and move both edges of an axis equally, so the size
            // of the extent is unchanged.
            ResetView(deviceRect, dMinViewX + right, dMaxViewX + right, dMaxViewY + up, dMinViewY + up);
		}

		public NativeMapTransformer GetNativeTransformer()
		{
			// Returns the live native object, so any change made through it affects this
			// transformer.
			return m_transformer;
		}

		public NLExtents GetClipRect()
		{
			double dTop, dBottom, dLeft, dRight;
			m_transformer.GetClipExtent(out dTop, out dBottom, out dLeft, out dRight );

			// Each pair is sorted with Min/Max, so the extents come out ordered even if the native
			// values are returned reversed.
			return new NLExtents(Math.Max ( dLeft, dRight ), Math.Min ( dLeft, dRight ), Math.Min (dBottom, dTop), Math.Max ( dBottom, dTop ) );
		}

		public NLExtents GetViewExtent()
		{
			double dTop, dBottom, dLeft, dRight;
			m_transformer.GetViewExtent(out dTop, out dBottom, out dLeft, out dRight );

			return new NLExtents(Math.Max ( dLeft, dRight ), Math.Min ( dLeft, dRight ), Math.Min (dBottom, dTop), Math.Max ( dBottom, dTop ) );
		}

		public bool WorldToDeviceLineX(NLLocation location1, NLLocation location2,  out Point point1, out Point point2, bool bClip)
		{
			int cX1, cY1, cX2, cY2;

			// Only x and y are used. The points are filled from the native outs regardless of the
			// returned flag.
			bool bRet = m_transformer.WorldToDeviceLineX ( location1.x, location1.y, location2.x, location2.y, out cX1, out cY1, out cX2, out cY2, bClip);

			point1		= new Point (cX1, cY1);
			point2		= new Point (cX2, cY2);

			return bRet;
		}

		public bool ClipWorldLine(NLLocation location1, NLLocation location2,  out NLLocation outputLocation1, out NLLocation outputLocation2)
		{
			double dX1, dY1, dX2, dY2;

			bool bRet = m_transformer.ClipWorldLine ( location1.x, location1.y, location2.x, location2.y, out dX1, out dY1, out dX2, out dY2);

			outputLocation1		= new NLLocation (dX1, dY1);
			outputLocation2		= new NLLocation (dX2, dY2);

			return bRet;
		}

		public bool ClipViewLine(NLLocation location1, NLLocation location2,  out NLLocation outputLocation1, out NLLocation outputLocation2)
		{
			double dX1, dY1, dX2, dY2;

			bool bRet = m_transformer.ClipViewLine ( location1.x, location1.y, location2.x, location2.y, out dX1, out dY1, out dX2, out dY2);

			outputLocation1		= new NLLocation (dX1, dY1);
			outputLocation2		= new NLLocation (dX2, dY2);

			return bRet;
		}

		public bool IsInView(NLExtents extents)
		{
			NLExtents rect = GetClipRect();

			// An empty box or an empty clip area counts as not in view, before IsBoxInView is
			// consulted.
			if ((extents.IsEmpty()) || (rect.IsEmpty()))
			{ 
				return false;
			}

			return rect.IsBoxInView(extents);
		}

		public IGCMapTransformer Clone()
		{
			// The new instance builds its own native transformer and then replaces it with a copy
			// of this one. The buffer is set on the first native object before that replacement.
			// The mirror flags are not copied.
			GCMapTransformer transformer = new GCMapTransformer();
			transformer.SetBuffer(GetBuffer());
			transformer.m_bIsRotating				= m_bIsRotating;
			transformer.m_dRotationAngle			= m_dRotationAngle;
			// The clone refers to the same delegate wrapper instances as this transformer.
			transformer.m_PlaneToGeoDelegate = m_PlaneToGeoDelegate;
			transformer.m_GeoToPlaneDelegate		= m_GeoToPlaneDelegate;
			transformer.m_bViewInGeo				= m_bViewInGeo;
			transformer.m_transformer				= new NativeMapTransformer(m_transformer);
			return transformer;
		}

		public double GetBuffer()
		{
			return m_Buffer;
		}    

		public void SetBuffer(double dBuffer)
		{
			m_Buffer = dBuffer;
			// The native side derives the device buffer sizes that GetBufferDeviceX and
			// GetBufferDeviceY return from this ratio.
			m_transformer.BufferRatio(dBuffer);
		}

		public int GetBufferDeviceX()
		{
			return m_transformer.GetBufferDeviceX();
		}    

		public int GetBufferDeviceY()
		{
			return m_transformer.GetBufferDeviceY();
		}

		public bool GeodeticToMercatorCoordinate ( double dLat, double dLng, double dHt, out double dNorth, out double dEast, out double dElev)
		{
			dEast = 0.0;
			dNorth = 0.0;
			dElev = 0.0;

			// The angles are in radians. Only exactly ±π/2 is rejected; at the pole, 1 - sin would
			// be zero inside the logarithm.
			if ( System.Math.Abs ( dLat ) == System.Math.PI / 2.0 )
			{
				return false;
			}

			dEast = dLng;

			double	Sina = System.Math.Sin ( dLat );

			// Unit-sphere Mercator: north = ½·ln((1+sin φ)/(1−sin φ)), and east is the longitude
			// unchanged. Example: φ = π/4 gives sin ≈ 0.7071, ratio ≈ 5.828, ln ≈ 1.7627, north ≈
			// 0.8814.
			dNorth	= System.Math.Log ( ( 1.0 + Sina) / (1.0 - Sina ) ) / 2.0;

			dElev = dHt;

			return true;
		}

		public bool MercatorToGeodeticCoordinate ( double dNorth, double dEast, double dElev, out double dLat, out double dLng, out double dHt)
		{
			dLng = dEast;
			dHt  = dElev;

			// The inverse of the formula above, atan(sinh(north)). Example: 0.8814 gives sinh ≈
			// 1.0, so the latitude is π/4. This direction has no rejected input and returns true.
			dLat = System.Math.Atan(System.Math.Sinh (dNorth) );

			return true;
		}
	}
}
