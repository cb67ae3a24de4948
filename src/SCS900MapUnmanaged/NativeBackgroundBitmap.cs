using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brimeto.Notelib;
using Brimeto.Notelib.Units;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;

namespace SCS900MapUnmanaged
{
    public class NativeBackgroundBitmap : IDisposable
    {
        public NativeBackgroundBitmap()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public void CreateBitmap(int width, int height)
        {
            throw new NotImplementedException(); // GEN
        }
        public void DrawBitmap(IntPtr hdc, int x, int y, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public void Erase()
        {
            throw new NotImplementedException(); // GEN
        }
        public uint GetBackgroundColor()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetBackgroundColor(uint color)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDeviceContext GetDC()
        {
            throw new NotImplementedException(); // GEN
        }
        public IntPtr GetHDC()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetWidth()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetHeight()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool TransparentBlt(int x, int y, int width, int height, IntPtr srcDC, int srcX, int srcY, int srcWidth, int srcHeight, uint transparentColor)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
