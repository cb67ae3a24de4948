using System;
using Brimeto.SCS900.BlueBerryTask;
using SCS900DxfUnmanaged;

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
