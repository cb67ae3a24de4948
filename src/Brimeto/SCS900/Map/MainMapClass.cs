/*
 * Holds process-wide static references to the map manager, shape object database and GUI settings.
 * Each setter overwrites the previous reference without any null check.
 */
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Map
{
    public static class MainMapClass
    {
        public const int MapThreadQuantumForCe = 10;
        public static GCMapManager theMaps;
        public static IShapeObjectDB theShapeObjectDB;
        public static IGUISettings theGUISettings;
        /// <summary>
        /// Readers of theMaps get whatever was last assigned here.
        /// </summary>
        public static void SetMapManager(GCMapManager mainMapManager)
        {
            theMaps = mainMapManager;
        }
        public static void SetShapeObjectDB(IShapeObjectDB db)
        {
            theShapeObjectDB = db;
        }
        public static void SetGUISettings(IGUISettings settings)
        {
            theGUISettings = settings;
        }
    }
}
