/*
 * Holds the map settings as static params created once with their defaults, so every workflow that
 * reads or changes a setting works on the same object. Layer visibility is built on demand:
 * reading ShowLayers adds a visible param for each name the registered name method lists, and the
 * indexer adds one for any other name asked for. RotationObjectType and StakeoutGuideObjectType
 * wrap enum values so a radio group or combo box can show a text for them. m_rotationTypes lists
 * the rotation items in enum order (values 0 to 3), so the int held by MapRotationType can be used
 * as an index into it.
 */
using System;
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// The map settings, in memory, with their defaults.
    /// </summary>
    public static class MapOptionArgs
    {
        #region Rotation and stakeout guide items
        /// <summary>
        /// A map rotation as an item of a radio button group.
        /// </summary>
        public class RotationObjectType : INLFormattableSmartString
        {
            private readonly MapRotationTypes m_type;

            public RotationObjectType(MapRotationTypes type)
            {
                m_type = type;
            }

            public NLSmartString ToSmartString()
            {
                // Only four values have their own text, and aliases share them: eNorthUp is None,
                // so it shows "North up", and UseStationAsBearing is AlignmentCW. Any other value,
                // such as CustomRotate, falls to the default and shows "Alignment".
                switch (m_type)
                {
                    case MapRotationTypes.None:
                        return NLSmartString.FromFixedText("North up");
                    case MapRotationTypes.GPSTrack:
                        return NLSmartString.FromFixedText("Direction of travel");
                    case MapRotationTypes.AlignmentCW:
                        return NLSmartString.FromFixedText("Station as bearing");
                    case MapRotationTypes.AlignmentCCW:
                        return NLSmartString.FromFixedText("Station as north bearing");
                    default:
                        return NLSmartString.FromFixedText("Alignment");
                }
            }
        }

        /// <summary>
        /// A stakeout guide type as an item of a combo box.
        /// </summary>
        public class StakeoutGuideObjectType : INLFormattableSmartString
        {
            private readonly StakeoutGuideTypes m_type;

            public StakeoutGuideObjectType(StakeoutGuideTypes type)
            {
                m_type = type;
            }

            /// <summary>
            /// Built once by the static initializer, with a single item because Offset is the only
            /// StakeoutGuideTypes value, so StakeoutGuideType's default of 0 is index 0 here.
            /// </summary>
            public static MapOptionArgs.StakeoutGuideObjectType[] StakeoutGuideObjectTypes { get; } =
                new MapOptionArgs.StakeoutGuideObjectType[] { new StakeoutGuideObjectType(StakeoutGuideTypes.Offset) };

            public NLSmartString ToSmartString()
            {
                // The text is the enum member's name, for example "Offset", not a translated
                // label.
                return NLSmartString.FromFixedText(m_type.ToString());
            }
        }

        /// <summary>The items of MapRotationType's values, in their order.</summary>
        public static MapOptionArgs.RotationObjectType[] m_rotationTypes = new MapOptionArgs.RotationObjectType[]
        {
            new RotationObjectType(MapRotationTypes.None),
            new RotationObjectType(MapRotationTypes.GPSTrack),
            new RotationObjectType(MapRotationTypes.AlignmentCW),
            new RotationObjectType(MapRotationTypes.AlignmentCCW)
        };
        #endregion

        #region Layers
        /// <summary>
        /// The visibility of each layer by name. A name asked for the first time gets a visible
        /// param.
        /// </summary>
        public class LayerVisibilityParams : Dictionary<string, BoolParam>
        {
            /// <summary>
            /// Hides the dictionary's indexer only when the variable is typed as
            /// LayerVisibilityParams; read through a Dictionary&lt;string, BoolParam&gt; reference,
            /// an unknown name throws KeyNotFoundException instead of being added.
            /// </summary>
            public new BoolParam this[string layerName]
            {
                get
                {
                    BoolParam param;
                    // Looking up first keeps an existing param and its value; a new name gets a
                    // param that starts true and stays in the dictionary, so later reads return
                    // that same object.
                    if (!TryGetValue(layerName, out param))
                    {
                        param = new BoolParam(true);
                        Add(layerName, param);
                    }
                    return param;
                }
            }
        }

        /// <summary>
        /// Shared by every reader and never replaced; entries are added but never removed.
        /// </summary>
        private static readonly LayerVisibilityParams s_showLayers = new LayerVisibilityParams();
        /// <summary>
        /// Null until SetGetLayerNamesMethod is called; while null, ShowLayers holds only the names
        /// already asked for through the indexer.
        /// </summary>
        private static Func<List<string>> s_getLayerNames;

        /// <summary>The layer params, with one for every layer the program has.</summary>
        public static LayerVisibilityParams ShowLayers
        {
            get
            {
                // The name method is called again on every read, so layers that appear later get a
                // param. Names already present keep their param and value, a name listed twice is
                // added once because of the ContainsKey check, and names no longer listed stay.
                if (s_getLayerNames != null)
                {
                    foreach (string layerName in s_getLayerNames())
                    {
                        if (!s_showLayers.ContainsKey(layerName))
                            s_showLayers.Add(layerName, new BoolParam(true));
                    }
                }
                return s_showLayers;
            }
        }

        /// <summary>Sets the method that lists the names of the program's layers.</summary>
        public static void SetGetLayerNamesMethod(Func<List<string>> method)
        {
            // A later call replaces the earlier method; passing null stops ShowLayers from adding
            // names.
            s_getLayerNames = method;
        }
        #endregion

        #region Coverage map
        public static SmartStringParam CVMap_LastComputedDesignName { get; } = new SmartStringParam();
        public static BoolParam CVMap_NeedUpdateElevation { get; } = new BoolParam(true);
        public static BoolParam ShowGrid { get; } = new BoolParam(false);
        public static BoolParam ShowCutFillGrid { get; } = new BoolParam(true);
        public static BoolParam ShowCutFillSurfaceGrid { get; } = new BoolParam(false);
        public static BoolParam ShowElevGrid { get; } = new BoolParam(false);
        public static BoolParam ShowMeasuredSurface { get; } = new BoolParam(true);
        #endregion

        #region Map items
        public static BoolParam ShowDesignMap { get; } = new BoolParam(true);
        public static BoolParam ShowSiteMap { get; } = new BoolParam(true);
        public static BoolParam ShowGuideArrow { get; } = new BoolParam(true);
        public static BoolParam ShowDesignContours { get; } = new BoolParam(false);
        public static DoubleParam IntervalDesignContours { get; } = new DoubleParam(1.0);
        public static BoolParam ShowRoadway { get; } = new BoolParam(true);
        public static BoolParam ShowCrossSectionLine { get; } = new BoolParam(false);
        public static BoolParam ShowCrossSectionSlope { get; } = new BoolParam(false);
        public static BoolParam ShowLightBar { get; } = new BoolParam(false);
        public static BoolParam PlayLightBar { get; } = new BoolParam(false);
        public static BoolParam ShowEbubble { get; } = new BoolParam(false);
        public static BoolParam ShowStakeoutFlags { get; } = new BoolParam(true);
        public static BoolParam ShowCheckFlags { get; } = new BoolParam(false);
        /// <summary>
        /// Holds the int of a MapRotationTypes value; the default 0 is None, which is index 0 of
        /// m_rotationTypes and shows "North up".
        /// </summary>
        public static IntParam MapRotationType { get; } = new IntParam((int)MapRotationTypes.None);
        public static IntParam StakeoutGuideType { get; } = new IntParam((int)StakeoutGuideTypes.Offset);
        /// <summary>Index of the cut/fill precision choice; the decimals shown are one more.</summary>
        public static IntParam CutFillPrecision { get; } = new IntParam(1);
        #endregion

        #region Points
        public static BoolParam ShowPointName { get; } = new BoolParam(true);
        public static BoolParam ShowPointCode { get; } = new BoolParam(false);
        public static BoolParam ShowPointElev { get; } = new BoolParam(false);
        public static BoolParam ShowPointCF { get; } = new BoolParam(false);
        public static BoolParam ShowControlPts { get; } = new BoolParam(true);
        public static BoolParam ShowStakeoutPts { get; } = new BoolParam(true);
        public static BoolParam ShowCheckPts { get; } = new BoolParam(false);
        public static BoolParam ShowMeasuredFeature { get; } = new BoolParam(true);
        #endregion
    }
}
