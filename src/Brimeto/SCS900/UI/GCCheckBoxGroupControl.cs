using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Check boxes; ItemClick tells which one the user clicked.
    /// </summary>
    internal sealed class GCCheckBoxGroupControl : GCItemGroupControl, IGCCheckBoxGroupControl
    {
        private readonly int m_itemWidth;

        public event ItemClickHandler ItemClick;

        /// <summary>A group whose items take itemWidth percent of its width unless told otherwise.</summary>
        internal GCCheckBoxGroupControl(int itemWidth)
        {
            m_itemWidth = itemWidth;
        }

        public int AddCheckBox(NLSmartString label)
        {
            return AddCheckBox(label, m_itemWidth);
        }

        /// <summary>Adds a check box taking width percent of the group's width.</summary>
        public int AddCheckBox(NLSmartString label, int width)
        {
            CheckBox checkBox = new CheckBox();
            int index = AddItem(checkBox, label.ToString(), width);
            checkBox.CheckedChanged += delegate { UpdateAttached(index); };
            checkBox.Click += delegate
            {
                if (ItemClick != null)
                {
                    ItemClick(index);
                }
            };
            return index;
        }

        public bool IsChecked(int index)
        {
            return ((CheckBox)Items[index]).Checked;
        }

        public void SetChecked(int index, bool isChecked)
        {
            ((CheckBox)Items[index]).Checked = isChecked;
        }

        public void SetLastChecked(bool isChecked)
        {
            SetChecked(Items.Count - 1, isChecked);
        }

        protected override bool IsOn(int index)
        {
            return IsChecked(index);
        }
    }
}
