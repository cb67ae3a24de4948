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

namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerryCompositeTask : BlueBerryTask
    {
        public IEnumerable<IBlueBerryTask> GetTasks()
        {
            throw new NotImplementedException(); // GEN
        }
        public void InsertTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void InsertTask(IBlueBerryTask task, IBlueBerryTask insertBefore)
        {
            throw new NotImplementedException(); // GEN
        }
        public void RemoveTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
