using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// A layer of the job: the points and lines on it are hidden while it is not visible.
    /// </summary>
    public class JobLayer : IGCLayer
    {
        private readonly string m_sName;

        public JobLayer(string name)
        {
            m_sName = name;
            Visible = true;
        }

        public string LayerName()
        {
            return m_sName;
        }

        public bool Visible { get; set; }
    }
}
