using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A row of buttons.
    /// </summary>
    public interface IGCButtonGroupControl : IGCUIControl
    {
        int AddButton(NLSmartString text, EventHandler handler);
        void ChangeButtonText(int index, NLSmartString text);
    }
}
