using System;
using System.Windows.Forms;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Object that carries an extent.
    /// </summary>
    public interface IGCExtents
    {
        /// <summary>
        /// Extent bounds stored for the object.
        /// </summary>
        Brimeto.Notelib.NLExtents Extent { get; set; }
    }
}
