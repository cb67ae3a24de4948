/*
 * NativeLocation wraps a pointer to a native location together with a flag saying whether the
 * wrapper owns it, and forwards each call to NativeBridge. MapBackgroundDB reads DXF files through
 * a native reader, keeps them by file name, and lazily turns their polylines and points into map
 * objects that can be folded into an extents object. MapTemporaryDB keeps a plain list of map
 * objects. Both databases cancel the task registered through SetDrawTask before changing their
 * contents.
 */
using System;
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.BlueBerryTask;
using System.Linq;
using SCS900DxfUnmanaged;

namespace SCS900MapUnmanaged
{
/// <summary>
/// Holds a native pointer plus an ownership flag; zero means no native object.
/// </summary>
public class NativeLocation
 : IDisposable {
	private IntPtr swigCPtr;
	/// <summary>
	/// When true, Dispose deletes the native object; it is cleared before deletion so a second
	/// Dispose deletes nothing.
	/// </summary>
	protected bool swigCMemOwn;

	public bool IsNullPointer() {
		return this.swigCPtr == IntPtr.Zero;
	}
	
	public bool IsPointerOwner() {
		return this.swigCMemOwn;
	}
	
	/// <summary>
	/// After this call Dispose and the finalizer only zero the pointer, leaving the native memory
	/// to be freed elsewhere.
	/// </summary>
	public void GiveUpPointerOwnership() {
		this.swigCMemOwn = false;
	}
  		
	/// <summary>
	/// IsNullPointer is true for this wrapper, and its Dispose only suppresses finalization.
	/// </summary>
	public static NativeLocation CreateNullPointer() {
		return new NativeLocation(IntPtr.Zero, false);
	}
	  
	/// <summary>
	/// The pointer is taken as it is; pass true only when this wrapper is to delete the native
	/// object.
	/// </summary>
	public NativeLocation(IntPtr cPtr, bool cMemoryOwn) {
		swigCMemOwn = cMemoryOwn;
		swigCPtr = cPtr;
	}

	/// <summary>
	/// Static so a null wrapper maps to IntPtr.Zero instead of throwing when an argument is passed
	/// to the bridge.
	/// </summary>
	public static IntPtr getCPtr(NativeLocation obj) {
		return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
	}

	/// <summary>
	/// Frees owned native memory if Dispose was never called.
	/// </summary>
	~NativeLocation() {
		Dispose();
	}

	/// <summary>
	/// Repeated calls do no further work because the pointer is zeroed on the first call.
	/// </summary>
	public virtual void Dispose() {
		if (swigCPtr != IntPtr.Zero) {
			if (swigCMemOwn) {
				swigCMemOwn = false;
				NativeBridge.delete_NativeLocation(swigCPtr);
			}
			swigCPtr = IntPtr.Zero;
		}
		GC.SuppressFinalize(this);
	}

  public NativeLocation(double vx, double vy, double vz) : this(NativeBridge.new_NativeLocation__SWIG_0(vx, vy, vz), true) {
  }

  public NativeLocation() : this(NativeBridge.new_NativeLocation__SWIG_1(), true) {
  }

  /// <summary>
  /// Builds a new owned native copy of the given location.
  /// </summary>
  public NativeLocation(NativeLocation location) : this(NativeBridge.new_NativeLocation__SWIG_2(NativeLocation.getCPtr(location)), true) {
  }

  /// <summary>
  /// This and the following members pass the current pointer to the bridge without checking
  /// IsNullPointer.
  /// </summary>
  public void SetLocation(double vx, double vy, double vz) {
    NativeBridge.NativeLocation_SetLocation__SWIG_0(swigCPtr, vx, vy, vz);
  }

  public void SetLocation(NativeLocation location) {
    NativeBridge.NativeLocation_SetLocation__SWIG_1(swigCPtr, NativeLocation.getCPtr(location));
  }

  public void Invalidate() {
    NativeBridge.NativeLocation_Invalidate(swigCPtr);
  }

  /// <summary>
  /// Returns the three coordinates through the out parameters.
  /// </summary>
  public void GetPosition(out double dX, out double dY, out double dZ) {
    NativeBridge.NativeLocation_GetPosition(swigCPtr, out dX, out dY, out dZ);
  }

}
}

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Holds the opened background DXF files and enumerates their polylines and points as map objects.
    /// </summary>
    public class MapBackgroundDB : IMapBackgroundDB
    {
        #region member

        /// <summary>
        /// Keyed with the default string comparer, so the key is matched exactly and
        /// case-sensitively; the stored files are disposed here on replace or close.
        /// </summary>
        private Dictionary<string, NativeDxfFile> _backgoundDatabase;

        /// <summary>
        /// Null means no task is cancelled when the contents change.
        /// </summary>
        private IBlueBerryTask _task = null;
        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MapBackgroundDB()
        {
            _backgoundDatabase = new Dictionary<string, NativeDxfFile>();
        }



        #endregion

        public void SetDrawTask(IBlueBerryTask task)
        {
            _task = task;
        }

        /// <summary>
        /// Open back ground dxf file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool OpenBackgroundFile(string fileName)
        {
            // The task is cancelled before reading, so even a failed open cancels it.
            if (_task != null)
            {
                _task.Cancel();
            }

            // Null means the read failed; the database stays unchanged.
            NativeDxfFile dxfFile = OpenDxfFile(fileName);
            if (dxfFile == null)
            {
                return false;
            }

            // Reopening the same file name replaces the stored entry and disposes the earlier
            // native file.
            NativeDxfFile oldDxfFile;
            if (_backgoundDatabase.TryGetValue(fileName, out oldDxfFile))
            {
                oldDxfFile.Dispose();
            }
            _backgoundDatabase[fileName] = dxfFile;
            return true;
        }

        /// <summary>
        /// close background file.
        /// </summary>
        /// <param name="fileName"></param>
        public void CloseBackgroundFile(string fileName)
        {
            if (_task != null)
            {
                _task.Cancel();
            }

            // An unknown name returns without error, after the task was already cancelled.
            if (_backgoundDatabase.ContainsKey(fileName) == false)
            {
                return;
            }
            // The entry is removed before its file is disposed.
            NativeDxfFile dxfFile = _backgoundDatabase[fileName];
            _backgoundDatabase.Remove(fileName);
            dxfFile.Dispose();
        }

        /// <summary>
        /// Return the enumerable map objects in background db.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IMapObject> GetBackgroundObjects()
        {
            // Runs lazily and builds new objects on every enumeration; opening or closing a file
            // while this is being enumerated changes the dictionary, so the next MoveNext throws
            // InvalidOperationException.
            foreach (NativeDxfFile dxfFile in _backgoundDatabase.Values)
            {
                NativeDxfObjectIterator iter = new NativeDxfObjectIterator(dxfFile, true);
                iter.StartIterate();

                // Iterate returns null once the file has no more entities.
                for (NativeDxfEntity entity = iter.Iterate(); 
                    entity != null; entity = iter.Iterate())
                {
                    // Only polylines and points are yielded; other record types are skipped.
                    if (entity.GetRecType() == CPDxfRecType.CPDXFREC_POLYLINE)
                    {
                        // Wraps the entity's pointer without ownership, so this wrapper never
                        // deletes the entity.
                        NativeDxfPLine pline = new NativeDxfPLine(NativeDxfEntity.getCPtr(entity), false);

                        MapPolyline mapPolyline = new MapPolyline();

                        // One segment per consecutive vertex pair: 4 vertices give segments 0-1,
                        // 1-2 and 2-3; 0 or 1 vertex gives an empty polyline that is still
                        // yielded, and no segment joins the last vertex back to the first.
                        for (int index = 0, vertexCount = pline.GetVertexCount();
                            index < vertexCount - 1; index++)
                        {
                            NativeDxfLocation startPoint = pline.GetVertexWcsLoc(index);
                            NativeDxfLocation endPoint = pline.GetVertexWcsLoc(index + 1);

                            double sx, sy, sz;
                            startPoint.GetPosition(out sx, out sy, out sz);
                            double ex;
                            double ey;
                            double ez;
                            endPoint.GetPosition(out ex, out ey, out ez);
                            MapLineSegment mapLineSegment = new MapLineSegment();

                            mapLineSegment.Location1 = new NLLocation(sx, sy, sz);
                            mapLineSegment.Location2 = new NLLocation(ex, ey, ez);

                            mapPolyline.AddSegment(mapLineSegment);
                        }

                        // Yielded only after all of its segments are added.
                        yield return mapPolyline;
                    }
                    else if (entity.GetRecType() == CPDxfRecType.CPDXFREC_POINT)
                    {
                        // Non-owning wrapper over the same entity pointer, as for polylines.
                        NativeDxfPoint point = new NativeDxfPoint(NativeDxfEntity.getCPtr(entity), false);
                        MapPoint mapPoint = new MapPoint();
                        var location = point.GetLocation();
                        double ex, ey, ez;
                        location.GetPosition(out ex, out ey, out ez);
                        mapPoint.Location = new NLLocation(ex, ey, ez);
                        yield return mapPoint;

                    }
                }
            }
        }

        /// <summary>
        /// UpdateExtents with all outside background objects
        /// </summary>
        /// <param name="extents"></param>
        /// <returns></returns>
        public bool UpdateExtents(NLExtents extents)
        {
            // Reads every opened file again and calls each object's UpdateExtents on the same
            // extents object.
            foreach (IMapObject mapObject in GetBackgroundObjects())
            {
                mapObject.UpdateExtents(extents);
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Returns a new file on success or null when ReadDXF reports a nonzero result.
        /// </summary>
        private NativeDxfFile OpenDxfFile(string fileName)
        {
            //Dxf Objects.
            NativeDxfFile dxfFile = new NativeDxfFile();
            //Dxf Reader
            NativeDxfReader dxfReader = null;

            // The finally block disposes the reader whether the read succeeds or fails.
            try
            {
                dxfReader = new NativeDxfReader(false);
                // A nonzero result means the read failed: dxfFile is disposed and the method returns
                // null.
                uint result = dxfReader.ReadDXF(fileName, dxfFile);

                if (result != 0)
                {
                    dxfFile.Dispose();
                    return null;
                }

                return dxfFile;
            }
            finally
            {
                if (dxfReader != null)
                {
                    dxfReader.Dispose();
                    dxfReader = null;
                }
            }
        }
    }
}

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Holds the temporary map objects.
    /// </summary>
    public class MapTemporaryDB : IMapTemporaryDB
    {
        #region member

        protected IBlueBerryTask _task = null;
        /// <summary>
        /// Keeps insertion order; no check is made for null or for duplicates.
        /// </summary>
        protected List<IMapObject> _temporaryObjects = null;

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MapTemporaryDB()
        {
            _temporaryObjects = new List<IMapObject>();
        }
        #endregion 

        public void SetDrawTask(IBlueBerryTask task)
        {
            _task = task;
        }

        /// <summary>
        /// Add object to tempory object list
        /// </summary>
        /// <param name="mapObject"></param>
        public void AddTempObject(IMapObject mapObject)
        {
            if (_task != null)
            {
                _task.Cancel();
            }
            // Adding the same object twice makes it appear twice in GetTempObjects and
            // UpdateExtents.
            _temporaryObjects.Add(mapObject);
        }

        /// <summary>
        /// Remove all objects from temporary object list.
        /// </summary>
        public void RemoveAllTempObjects()
        {
            if (_task != null)
            {
                _task.Cancel();
            }

            _temporaryObjects.Clear();
        }

        /// <summary>
        /// return the temporary objects
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IMapObject> GetTempObjects()
        {
            // Returns an array copy, so later adds or clears do not change a sequence already
            // handed out.
            return _temporaryObjects.ToArray();
        }

        /// <summary>
        /// Add all the temporary objects to list mapObjects
        /// </summary>
        /// <param name="mapObjects"></param>
        public void GetTempObjects(List<IMapObject> mapObjects)
        {
            // Appends to the caller's list without clearing it first.
            mapObjects.AddRange(_temporaryObjects);
        }

        /// <summary>
        /// UpdateExtents with all outside temp objects
        /// </summary>
        /// <param name="extents"></param>
        /// <returns></returns>
        public bool UpdateExtents(NLExtents extents)
        {
            // Loops over the copy from GetTempObjects, so changes to the list during the loop do
            // not break the enumeration.
            foreach (IMapObject mapObject in GetTempObjects())
            {
                mapObject.UpdateExtents(extents);
            }

            // Always returns true.
            return true;
        }
    }
}
