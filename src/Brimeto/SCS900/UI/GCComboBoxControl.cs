/*
 * A labelled drop-down that shows each item's text while keeping the item object at the same index
 * in m_values. SelectedItem maps the selected index back to that object.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A labelled drop-down list of items.
    /// </summary>
    internal sealed class GCComboBoxControl : GCLabelledControl, IGCComboBoxControl
    {
        private readonly ComboBox m_comboBox;
        private readonly List<object> m_values = new List<object>();

        internal GCComboBoxControl()
            : this(new ComboBox())
        {
        }

        private GCComboBoxControl(ComboBox comboBox)
            : base(comboBox)
        {
            m_comboBox = comboBox;
            // DropDownList lets the user only pick listed entries, never type text.
            m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void AddItem(object item)
        {
            m_values.Add(item);
            m_comboBox.Items.Add(GCUIFactory.TextOf(item));
        }

        public int SelectedIndex
        {
            get { return m_comboBox.SelectedIndex; }
            set { m_comboBox.SelectedIndex = value; }
        }

        /// <summary>The selected item, null when none is; setting an item not in the list selects none.</summary>
        public object SelectedItem
        {
            get { return SelectedIndex < 0 ? null : m_values[SelectedIndex]; }
            // IndexOf compares with Equals; an item not in the list gives -1, which clears the
            // selection.
            set { SelectedIndex = m_values.IndexOf(value); }
        }

        public UIControlWidthType WidthType
        {
            set { SetWidthType(value); }
        }
    }
}
