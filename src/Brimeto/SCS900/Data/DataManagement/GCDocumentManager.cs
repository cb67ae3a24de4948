using System;
using Brimeto.SCS900.Framework.Application;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class GCDocumentManager
    {
        public static GCDocumentManager Instance { get { throw new NotImplementedException(); } } // GEN
        public bool IsBNABuild { get { throw new NotImplementedException(); } } // GEN
        public IApplication Application { get { throw new NotImplementedException(); } } // GEN
        public object TaskLogger { get { throw new NotImplementedException(); } } // GEN
    }
}
