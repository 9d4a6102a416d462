/*
 * Base for features that put counted layers on cells. The constructor takes a finished Config,
 * whose layerInfo must already be set. init registers the layer with Cell, allocates level-info
 * and extension ids, and creates a state zone with one tag and three states on it. The level
 * reader, chosen by isMultiLayer, adds layers to cells from the level JSON and records totals in
 * LayersLevelInfo. getAlgorithmExtensions builds the extension through config.algorithmCreator
 * only for levels holding that info.
 */
using UnityEngine;
using System.Collections.Generic;

public class StandartLayers : Feature {
    public StandartLayers.Config config;
    public bool isMultiLayer;

    public class Config {
        public string featureName;
        public int removeDuration = 300;
        public int createDuration = 300;
        public int removeScore = 50;
        public LayerInfo layerInfo;
        public AimInfo aimInfo;
        public string levelInfoField;
        public int drawOrder;
        /// <summary>
        /// Defaults to a plain Layers_AlgorithmExtension; subclasses swap in their own creator.
        /// </summary>
        public AlgorithmExtensionCreator algorithmCreator = CreatorDefault;
        public Layers_DetonationInfo removeTemplate;
        public bool noDetonation;
        public bool rotateWithTable;
        public float layerScale = 1f;
        public DrawZone drawZone = DrawZone.FruitZone;
        public List<float> layerScaleByLayer = null;

        public bool moveLayer = false;
        public Vector2 moveLayerRelative;
        public int detonationAdditionalDelay = 0;

        /// <summary>
        /// The fields below are not read from data; init fills them at runtime.
        /// </summary>
        [HideInOutput]
        public int levelInfoId;

        [HideInOutput]
        public int extensionId;

        [HideInOutput]
        public StateId stateId;
        [HideInOutput]
        public int StateZone;
        [HideInOutput]
        public int StateTag;
        [HideInOutput]
        public int StateRemoveLayer;
        [HideInOutput]
        public int StateAddLayer;
        [HideInOutput]
        public int StateRemoveMultiLayer;
    }

    protected StandartLayers( StandartLayers.Config config ) {
        this.config = config;
        this.isMultiLayer = config.layerInfo.isMultiLayer;
    }

    static AlgorithmExtension CreatorDefault( StandartLayers.Config config ) {
        return new Layers_AlgorithmExtension( config );
    }

    public override void init() {
        Cell.registerLayer( config.layerInfo );
        config.levelInfoId = LevelInfo.getExtensionID();
        config.extensionId = AlgorithmExtension.assignExtensionID();

        StateId state = StateId.create();

        config.stateId = state;
        config.StateZone = state.zone;
        int tag = state.createTag();
        config.StateTag = tag;
        // The creation order fixes which id means remove, add and multi-remove. Each is later
        // matched by value in the animation extension.
        config.StateRemoveLayer = state.createState( tag );
        config.StateAddLayer = state.createState( tag );
        config.StateRemoveMultiLayer = state.createState( tag );
    }

    void readLayers( LevelInfo self, JSONObject level_info ) {
        int layer_id = config.layerInfo.layerId;

        int total_layers = 0;

        // Sums the per-cell counts: cells holding 2, 0 and 3 layers give total_layers 5.
        self.iterateCellsInt( level_info.getArray( config.levelInfoField ), ( Cell cell, int layers, Point point ) => {
            cell.addLayerQuantity( layer_id, layers );
            total_layers += layers;
        } );

        // A level with no layers of this kind records no info here.
        if (total_layers > 0) {
            LayersLevelInfo layerInfo = self.getExtensionInfo<LayersLevelInfo>( config.levelInfoId );
            layerInfo.hasFeature = true;
            layerInfo.layersOnLevel = total_layers;
        }
    }

    void readMultiLayers( LevelInfo self, JSONObject level_info ) {
        int layer_id = config.layerInfo.layerId;

        int total_layers = 0;

        JSONArray json_layers = level_info.getArray( config.levelInfoField );

        if (json_layers != null) {
            // Here the total is the number of groups, not layers: two groups of 3 layers give
            // layersOnLevel 2.
            total_layers = json_layers.Count;
            for (int i = 0; i < total_layers; ++i) {
                JSONArray json_multilayer = json_layers.getArray( i );

                // Each entry has the form [positions, layer count].
                JSONArray positions = json_multilayer.getArray( 0 );
                int layers = json_multilayer.getInt( 1 );

                MultiLayer ml = new MultiLayer();
                ml.readPointsFromJSON( positions );
                ml.layers = layers;
                // Every cell of the group gets the same MultiLayer object, so a change to it is
                // seen from all of its cells.
                foreach (Point p in ml.points) {
                    Cell cell = self.table.getCell( p );
                    cell.setMultiLayer( layer_id, ml );
                }

            }
        }

        if (total_layers > 0) {
            LayersLevelInfo layerInfo = self.getExtensionInfo<LayersLevelInfo>( config.levelInfoId );
            layerInfo.hasFeature = true;
            layerInfo.layersOnLevel = total_layers;
        }
    }

    /// <summary>
    /// Lets other code switch the feature on for a level without reading any layers from its JSON.
    /// </summary>
    public override void enableFeature( LevelInfo self ) {
        LayersLevelInfo layerInfo = self.getExtensionInfo<LayersLevelInfo>( config.levelInfoId );
        layerInfo.hasFeature = true;
    }

    /// <summary>
    /// Returns null, not an empty list, when the level holds no info under levelInfoId.
    /// </summary>
    public override List<AlgorithmExtension> getAlgorithmExtensions( LevelInfo level ) {
        if (level.hasExtensionInfo( config.levelInfoId )) {
            List<AlgorithmExtension> extensions = new List<AlgorithmExtension>();

            extensions.Add( config.algorithmCreator( config ) );
            return extensions;
        }
        return null;
    }

    public override List<LevelReader> getLevelReaders() {
        List<LevelReader> readers;

        if (isMultiLayer) {
            readers = new List<LevelReader>();
            readers.Add( readMultiLayers );
        } else {
            readers = new List<LevelReader>();
            readers.Add( readLayers );
        }
        return readers;
    }

    public override string getId() {
        return config.featureName;
    }

    public delegate AlgorithmExtension AlgorithmExtensionCreator( StandartLayers.Config config );
}
