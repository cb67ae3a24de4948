/*
 * Keeps an off-screen native bitmap that map objects are drawn into, and later color-keys it onto
 * another bitmap. SetTransformer sizes the bitmap to the device size plus a margin on each side,
 * taken from the transformer. It then hands the bitmap's device context and the transformer to the
 * owned GCMapObjectDrawer. SetupDrawing erases the bitmap and prepares the drawer, and
 * FinishDrawing ends the drawer's pass. After ResetBuffer, SetTransformer must run again before
 * SetupDrawing or OutputToDeviceContext, because those two use the bitmap without a null check.
 */
using System;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
        //
        // To manage the background buffer.
        //
    public class GCMapDrawingBuffer: IDisposable
    {
        /// <summary>
        /// Native bitmap that includes the margin around the visible area; it is null after
        /// ResetBuffer or Dispose, which is what IsBufferValid reports.
        /// </summary>
        protected SCS900MapUnmanaged.NativeBackgroundBitmap _bitmapBuffer;
        protected IGCMapTransformer     _transformer;
        protected System.Drawing.Rectangle      _deviceRect;
        protected GCMapObjectDrawer _mapObjectDrawer;

        #region Construction
            public GCMapDrawingBuffer()
            {
                _bitmapBuffer = new SCS900MapUnmanaged.NativeBackgroundBitmap();
                _mapObjectDrawer = new GCMapObjectDrawer();
            }

            ~GCMapDrawingBuffer()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Resources are released only on the explicit Dispose path; when called from the
            /// finalizer with isDisposing false, nothing is released here.
            /// </summary>
            protected virtual void Dispose(bool isDisposing)
            {
                if (isDisposing) {
                    if (_bitmapBuffer != null) {
                        _bitmapBuffer.Dispose();
                        _bitmapBuffer = null;
                    }

                    if (_mapObjectDrawer != null) {
                        _mapObjectDrawer.Dispose();
                        _mapObjectDrawer = null;
                    }
                }
            }
        #endregion

        public GCMapObjectDrawer Drawer
        {
            get {
                return _mapObjectDrawer;
            }
        }

        public void ResetBuffer() 
        {
            // !!! Delete the buffer !!!
            if (_bitmapBuffer != null) {
                _bitmapBuffer.Dispose();

                _bitmapBuffer = null;
            }
        }

        public bool IsBufferValid()
        {
            return _bitmapBuffer != null;
        }

        /// <summary>
        /// Example: width 320, height 240, GetBufferDeviceX 50 and GetBufferDeviceY 40 give a 420 x
        /// 320 bitmap. An existing bitmap of exactly that size is kept as it is and is not erased.
        /// </summary>
        public virtual void SetTransformer(IGCMapTransformer transformer, int width, int height)
        {
            // Update (create if needed) the bitmap used for drawing
            _deviceRect.Width = width;
            _deviceRect.Height = height;

            // (Re)create the bitmap if it is missing or the "external device" changed in width or height
            if (_bitmapBuffer == null ||
                (
                (_bitmapBuffer.GetWidth() != _deviceRect.Width + transformer.GetBufferDeviceX() * 2)
                || (_bitmapBuffer.GetHeight() != _deviceRect.Height + transformer.GetBufferDeviceY() * 2)
                )
                )
            {
                if (_bitmapBuffer == null) {
                    _bitmapBuffer = new SCS900MapUnmanaged.NativeBackgroundBitmap();
                }
                _bitmapBuffer.CreateBitmap(_deviceRect.Width + transformer.GetBufferDeviceX() * 2, _deviceRect.Height + transformer.GetBufferDeviceY() * 2);
                // The background color set here later serves as the transparency key in
                // OutputToDeviceContext.
                _bitmapBuffer.SetBackgroundColor(Brimeto.Notelib.NLWinAPI.ColorToRGB(MainMapClass.theMaps.MapBackground));
                _bitmapBuffer.Erase();
            }

            _transformer = transformer;

            // The drawer gets the bitmap's device context but only the visible width and height,
            // not the size enlarged by the margin.
            _mapObjectDrawer.SetDeviceContext(_bitmapBuffer.GetHDC());
            _mapObjectDrawer.SetTransformer(_transformer, _deviceRect.Width, _deviceRect.Height);
        }

        public virtual void SetupDrawing()
        {
            _bitmapBuffer.Erase();

            _mapObjectDrawer.SetupDrawing();
        }

        public void OutputToDeviceContext(SCS900MapUnmanaged.NativeBackgroundBitmap backgroundBitmap)
        {
            if (backgroundBitmap == null) return;
            
            // The whole buffer, margin included, is copied to the target's origin. Pixels equal to
            // the buffer's background color are skipped, so erased areas leave the target
            // unchanged.
            int width = _bitmapBuffer.GetWidth();
            int height = _bitmapBuffer.GetHeight();

            // display the buffer - use color keying
            backgroundBitmap.TransparentBlt(0, 0, width, height, _bitmapBuffer.GetHDC(), 0, 0, width, height, _bitmapBuffer.GetBackgroundColor());
        }

        public virtual void FinishDrawing()
        {
            _mapObjectDrawer.FinishDrawing();
        }
    }
}
