using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfPLine
    {
        public NativeDxfPLine(IntPtr cPtr, bool cMemoryOwn)
        {
            throw new NotImplementedException(); // GEN
        }
        public string GetName()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetVertexCount()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLocation GetVertexWcsLoc(int index)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
