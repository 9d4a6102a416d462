/*
 * Custom fruit extension whose detonation handler delegates to the Replacement_AlgorithmExtension
 * it finds by id during init.
 */
using UnityEngine;

public class MysteryCell_AlgorithmExtension : CustomFruit_AlgorithmExtension {
    int replacementExtensionId;
    Replacement_AlgorithmExtension replacementExtension;
    public MysteryCell_AlgorithmExtension( CustomFruit_Config config, int replacementExtensionId ) : base( config ) {
        this.replacementExtensionId = replacementExtensionId;
    }

    public override void init() {
        base.init();
        replacementExtension = algorithm.getExtension<Replacement_AlgorithmExtension>( replacementExtensionId );
    }

    /// <summary>
    /// Needs init to have run so that replacementExtension is set. Returns false after the
    /// replacement is applied.
    /// </summary>
    protected override bool onFruitDetonated( int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor ) {
        replacementExtension.applyReplacement( delay, info, point, cell );

        return false;
    }

}
