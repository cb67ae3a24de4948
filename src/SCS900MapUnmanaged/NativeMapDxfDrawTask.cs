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
    public class NativeMapDxfDrawTask : IDisposable
    {
        public NativeMapDxfDrawTask()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool CreateAvoidanceZones(NativeDxfFile dxfFile)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool CreateWarningZones(double dAvoidanceZoneTolerance)
        {
            throw new NotImplementedException(); // GEN
        }
        public void DrawDxf(NativeDxfFile dxfFile, NativeDeviceContext deviceContext, NativeMapTransformer transformer, bool isAvoidanceZone)
        {
            throw new NotImplementedException(); // GEN
        }
        public void DrawFlashZone(NativeDeviceContext deviceContext, NativeMapTransformer transformer, bool bFlashZoneNow)
        {
            throw new NotImplementedException(); // GEN
        }
        public void ExecuteOneStep(NativeBlueBerryTaskFrequency frequency)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool FinishNow()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GPSPositionUpdated(NativeLocation location)
        {
            throw new NotImplementedException(); // GEN
        }
        public BlueBerryTaskStatus GetStatus()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsCancelled()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsFinished()
        {
            throw new NotImplementedException(); // GEN
        }
        public void Pause()
        {
            throw new NotImplementedException(); // GEN
        }
        public void Reset()
        {
            throw new NotImplementedException(); // GEN
        }
        public void Resume()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetExtents(double top, double bottom, double left, double right)
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetHwnd(IntPtr hwnd)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool SetUnits(int iSurveyUnits)
        {
            throw new NotImplementedException(); // GEN
        }
        public void StartCancelRequest()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SuspendAvoidanceZoneOperation(bool bSuspend)
        {
            throw new NotImplementedException(); // GEN
        }
        public void WaitForCancelToFinish()
        {
            throw new NotImplementedException(); // GEN
        }
        public void WaitForPauseToFinish()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
