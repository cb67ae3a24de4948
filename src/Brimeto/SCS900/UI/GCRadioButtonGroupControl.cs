using System.Collections.Generic;
using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Radio buttons, one for each item; SelectedItem is the item of the selected one.
    /// </summary>
    internal sealed class GCRadioButtonGroupControl : GCItemGroupControl, IGCRadioButtonGroupControl
    {
        private readonly List<object> m_values = new List<object>();

        public void AddRadioButton(object item)
        {
            RadioButton radioButton = new RadioButton();
            m_values.Add(item);
            int index = AddItem(radioButton, GCUIFactory.TextOf(item), 100);
            radioButton.CheckedChanged += delegate { UpdateAttached(index); };
        }

        /// <summary>The selected item, null when none is; setting an item not in the group selects none.</summary>
        public object SelectedItem
        {
            get
            {
                for (int i = 0; i < m_values.Count; i++)
                {
                    if (IsOn(i))
                    {
                        return m_values[i];
                    }
                }
                return null;
            }
            set
            {
                for (int i = 0; i < m_values.Count; i++)
                {
                    ((RadioButton)Items[i]).Checked = Equals(m_values[i], value);
                }
            }
        }

        protected override bool IsOn(int index)
        {
            return ((RadioButton)Items[index]).Checked;
        }
    }
}
