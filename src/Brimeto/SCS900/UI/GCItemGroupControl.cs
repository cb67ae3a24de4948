using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Items (check boxes or radio buttons) in rows, each taking a percentage of the width. The
    /// controls attached to an item are shown under it, enabled only while the item is on.
    /// </summary>
    internal abstract class GCItemGroupControl : Panel
    {
        private const int ItemHeight = 24;
        private const int Indent = 20;

        private readonly List<ButtonBase> m_items = new List<ButtonBase>();
        private readonly List<int> m_widths = new List<int>();
        private readonly Dictionary<int, Control[]> m_attached = new Dictionary<int, Control[]>();

        protected GCItemGroupControl()
        {
            Width = GCUIFactory.ControlWidth;
            Height = 0;
        }

        protected IList<ButtonBase> Items
        {
            get { return m_items; }
        }

        /// <summary>Whether the item is checked or selected.</summary>
        protected abstract bool IsOn(int index);

        /// <summary>Adds an item taking widthPercent of the width; gives its index.</summary>
        protected int AddItem(ButtonBase item, string text, int widthPercent)
        {
            int index = m_items.Count;
            item.Text = text;
            m_items.Add(item);
            m_widths.Add(widthPercent);
            Controls.Add(item);
            PerformLayout();
            return index;
        }

        public void AttachControls(int index, params IGCUIControl[] controls)
        {
            Control[] attached = Array.ConvertAll(controls, delegate (IGCUIControl c) { return (Control)c; });
            m_attached[index] = attached;
            Controls.AddRange(attached);
            UpdateAttached(index);
            PerformLayout();
        }

        /// <summary>Enables the controls attached to the item while it is on.</summary>
        protected void UpdateAttached(int index)
        {
            Control[] attached;
            if (m_attached.TryGetValue(index, out attached))
            {
                foreach (Control control in attached)
                {
                    control.Enabled = IsOn(index);
                }
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int x = 0;
            int y = 0;
            for (int i = 0; i < m_items.Count; i++)
            {
                int width = Width * m_widths[i] / 100;
                if (x > 0 && x + width > Width)
                {
                    x = 0;
                    y += ItemHeight;
                }
                m_items[i].SetBounds(x, y, width, ItemHeight);
                x += width;

                Control[] attached;
                if (m_attached.TryGetValue(i, out attached))
                {
                    x = 0;
                    y += ItemHeight;
                    foreach (Control control in attached)
                    {
                        control.SetBounds(Indent, y, Width - Indent, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                        y += control.Height;
                    }
                }
            }
            Height = x > 0 ? y + ItemHeight : y;
        }
    }
}
