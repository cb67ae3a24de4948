namespace SCS900MapUnmanaged
{
    /// <summary>
    /// Status indicator of blueberry task
    /// </summary>
    public enum NativeBlueBerryTaskStatus
    {
        /// <summary>
        /// Task status: idle or running.
        /// </summary>
        blueberry_idle,
        blueberry_running
    }
}
