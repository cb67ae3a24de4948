namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// To decide if a GCMapTask "StartNow" or not?
    /// </summary>
    public class GCMapTaskStartChecker
    {
        protected GCMap _map;
        protected bool _StartAfterMapActivated;
        
        public GCMapTaskStartChecker(GCMap map)
        { 
            _map = map;
        }

        /// <summary>
        /// A start refused while the map is inactive is recorded, so RestartAfterMapActivated
        /// reports it once after activation.
        /// </summary>
        public bool StartNow()
        {
            // BringUp only if the map is active - otherwise restart if be activated
            if (!_map.Active) {
                _StartAfterMapActivated = true;
                return false;
            }

            _StartAfterMapActivated = false;
            return true;
        }

        public bool RestartAfterMapActivated()
        {
            // Restart only if the map is active
            if (!_map.Active) { 
                return false;
            }

            // Several refused starts collapse into one restart, and the flag clears when it is
            // reported.
            if (!_StartAfterMapActivated) {
                return false;
            }

            _StartAfterMapActivated = false;
            return true;
        }
    }
}
