using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Draw operation for the guide arrow.
    /// </summary>
    public interface IGCMapGuideArrowDrawOperation : IGCMapGraphicDrawOperations
    {
        /// <summary>
        /// Whether the guide arrow is drawn.
        /// </summary>
        bool Enable { get; set; }
    }
}
