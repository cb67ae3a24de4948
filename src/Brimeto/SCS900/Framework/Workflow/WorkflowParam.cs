using System;
using System.Reflection;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A setting that workflows read and change. A param without a value is not valid.
    /// </summary>
    public abstract class WorkflowParam
    {
        protected bool m_bIsValid;

        public bool IsValid
        {
            get { return m_bIsValid; }
        }

        /// <summary>Sets the value from a text the user typed; a text that does not parse leaves the param invalid.</summary>
        public abstract void SetValueFromText(string text);

        /// <summary>An action that gives the param back the value it has now.</summary>
        internal Action KeepValue()
        {
            WorkflowParam copy = (WorkflowParam)MemberwiseClone();
            return delegate
            {
                foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    field.SetValue(this, field.GetValue(copy));
                }
            };
        }
    }
}
