/*
 * Draws and animates the sprites of one standard layer. init fetches the feature's Layers_Prefab
 * and builds a LayerTexture template. The creators returned for either single-cell or multi-cell
 * layers clone that template when the table is built. onDetonate, registered on the config's state
 * zone and tag, handles add, remove and multi-remove changes. Each change updates the stored layer
 * count, swaps in a sprite for the new count, animates the old and new sprites, and can play a
 * sound and a flash particle. Only one of the two creator lists is non-null, chosen by
 * isMultiLayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Layers_BasicAnimationExtension : BasicAnimationExtension {
    public StandartLayers.Config config;
    public bool isMultiLayer;
    private Layers_Prefab prefab;
    /// <summary>
    /// Copied from config.layerInfo; the creators return null for any other layer id.
    /// </summary>
    int layer_id;
    LayerTexture template;

    public Layers_BasicAnimationExtension( StandartLayers.Config config) {
        this.config = config;
        layer_id = this.config.layerInfo.layerId;
        isMultiLayer = config.layerInfo.isMultiLayer;
    }

    public override void init() {
        prefab = parent.getExtensionPrefab<Layers_Prefab>( config.featureName );
        // The template draws with prefab.getSprite, so every clone maps a layer count to a sprite
        // from the prefab's list.
        template = LayerTexture.createTemplate( prefab.getSprite, config.drawZone, config.drawOrder );
    }

    protected virtual LayerTexture createLayer() {
        return template.cloneTemplate();
    }

    /// <summary>
    /// Counter-rotates the sprite when the table is rotated and shifts it by moveLayerRelative if
    /// that is enabled. The width is the cell width times layer_scale, truncated to int: real_width
    /// 80 with scale 1.25 gives 100.
    /// </summary>
    protected virtual void placeTexture( TableSprite sp, Vector2 point, float layer_scale ) {
        if (config.rotateWithTable) {
            sp.node.setRotation( -parent.table_info.direction_rotationAngle );
        }

        Vector2 offset = point;
        if (config.moveLayer) {
            offset += config.moveLayerRelative;
        }

        parent.placeTextureOnTableExtended( sp, (int)(parent.real_width * layer_scale), offset );
    }

    public virtual LayerTexture createLayerTextureForPlacing( Vector2 point, int layers, DrawZone zone, int zorder ) {
        LayerTexture lt = createLayer();
        TableSprite texture = parent.createSpriteOptimised( lt.spriteFunction( layers ), zone, zorder );

        lt.layers = layers;
        lt.texture = texture;
        return lt;
    }

    /// <summary>
    /// A per-count scale wins when the list has an entry at that index; otherwise layerScale is
    /// used. With [1, 0.8, 0.9], 2 layers give 0.9 and 5 layers fall back to layerScale.
    /// </summary>
    protected virtual float getLayerScale( int layers ) {
        if (config.layerScaleByLayer != null && layers < config.layerScaleByLayer.Count) {
            return config.layerScaleByLayer[layers];
        }
        return config.layerScale;

    }

    protected virtual LayerTexture createLayerTexture( Point point, int layer_id, int layers ) {
        if (layer_id == this.layer_id) {
            var lt = createLayerTextureForPlacing( (Vector2)point, layers, template.zone, template.order );

            placeTexture( lt.texture, (Vector2)point, getLayerScale( layers ) );
            return lt;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Averages the cell coordinates: (0,0), (1,0), (0,1) and (1,1) give (0.5,0.5). The list must
    /// hold at least one point.
    /// </summary>
    Vector2 getCenter( List<Point> points ) {
        Vector2 center = (Vector2)points[0];
        for (int i = 1; i < points.Count; ++i) {
            Point p = points[i];
            center.x += p.x;
            center.y += p.y;
        }
        center.x /= points.Count;
        center.y /= points.Count;

        return center;
    }

    /// <summary>
    /// One sprite covers the whole group. Only the group's first point gets a texture, centered on
    /// the group, and every other cell returns null. processMultiLayers later looks the texture up
    /// on that same first point.
    /// </summary>
    protected virtual LayerTexture createMultiLayerTexture( Point point, int layer_id, MultiLayer layer ) {
        if (layer_id == this.layer_id) {
            if (point.Equals( layer.points[0] )) {
                Vector2 center = getCenter( layer.points );
                var lt = createLayerTextureForPlacing( center, layer.layers, template.zone, template.order );

                placeTexture( lt.texture, center, getLayerScale( layer.layers ) );
                return lt;
            } else {
                return null;
            }
        } else {
            return null;
        }
    }

    private void processLayers( StateChange state, AudioClip sound ) {
        Point cell_position = state.point;

        FruitCell cell = parent.getFruitCell( cell_position );

        Layers_DetonationInfo info = state.argument as Layers_DetonationInfo;

        int layers_id = info.layerId;
        // A cell without a texture for this layer gets a fresh clone, so adding a layer to an
        // empty cell still has an object to update.
        if (!cell.layerTextures.ContainsKey( layers_id )) {
            cell.layerTextures[layers_id] = createLayer();
        }

        var layer = cell.layerTextures[layers_id];
        int diff = info.layerDiff;

        if (layer != null) {

            var old_texture = layer.texture;
            // Add and remove both apply layerDiff with +=, so its sign decides the direction. The
            // new sprite is then built for the resulting count.
            layer.layers += diff;
            var new_texture = parent.createSpriteByTemplate( layer, layer.layers );
            layer.texture = new_texture;

            if (sound != null) {
                SoundManager.playEffectOnce( sound, 50 );
            }

            Vector2 pos = parent.pointToPoint( (Vector2)cell_position );
            float duration = state.durationTime;

            swapRemovableTextures( duration, old_texture, new_texture, (Vector2)cell_position, info.showNewImmediate, getLayerScale( layer.layers ) );

            if (info.showDetonationEffect) {
                showRemovableDetonationEffects( duration, pos, null );
            }
        }
    }

    private void processMultiLayers( StateChange state, AudioClip sound ) {
        Layers_DetonationInfo info = state.argument as Layers_DetonationInfo;
        MultiLayer ml = info.multiLayer;
        Point first = ml.points[0];

        FruitCell cell = parent.getFruitCell( first );

        int layer_id = info.layerId;
        // The texture must already exist on the group's first cell, as created by
        // createMultiLayerTexture; otherwise this throws.
        if (!cell.layerTextures.ContainsKey( layer_id )) {
            throw new KeyNotFoundException();
        }

        var layer = cell.layerTextures[layer_id];
        int diff = info.layerDiff;

        if (layer != null) {
            var old_texture = layer.texture;
            layer.layers += diff;
            var new_texture = parent.createSpriteByTemplate( layer, layer.layers );
            layer.texture = new_texture;

            if (sound != null) {
                SoundManager.playEffectOnce( sound, 50 );
            }

            // Effects are centered on the group, matching where its sprite was placed.
            Vector2 center = getCenter( ml.points );
            Vector2 pos = parent.pointToPoint( center );
            float duration = state.durationTime;

            swapRemovableTextures( duration, old_texture, new_texture, center, info.showNewImmediate, getLayerScale( layer.layers ) );

            if (info.showDetonationEffect) {
                showRemovableDetonationEffects( duration, pos, null );
            }
        }
    }

    TableSprite getDetonateFruitFlashParticle( float Particle_Duration, float textures_scale, Color color, float scale = 0.7f ) {
        TableSprite particle = parent.createSpriteOptimised( prefab.detonateParticles, config.drawZone, 250 );
        // textures_scale cancels out here, so the node scale is 0.45 × scale; the default 0.7
        // gives 0.315.
        float textsizemult = textures_scale * 0.3f / textures_scale * scale * 1.5f;
        particle.node.setScale( new Vector2( textsizemult, textsizemult ) );

        // Pixel size: cell_size 64, textures_scale 2 and scale 0.7 give 64 × 2 × 0.7 × 1.5 =
        // 134.4, rounded to 134.
        particle.sprite.width = Mathf.RoundToInt( parent.cell_size * textures_scale * scale * 1.5f );
        particle.sprite.height = Mathf.RoundToInt( parent.cell_size * textures_scale * scale * 1.5f );
        particle.sprite.color = color;

        var tween = parent.tween;
        // Over half the duration the flash grows to full scale while fading out, then removes
        // itself.
        tween.runAction( particle.node, UTweenAction.ScaleTo( Particle_Duration * 0.5f, 1 ) );
        tween.runAction( particle.node, UTweenAction.FadeToWidget( Particle_Duration * 0.5f, 0f ).then( UTweenAction.RemoveFromParent() ) );

        return particle;
    }

    private void showRemovableDetonationEffects( float duration, Vector2 cell_position, ScoreColor color ) {
        // The flash lasts 1.5 times the change duration and uses double the texture scale.
        parent.placeParticle( cell_position, getDetonateFruitFlashParticle( duration * 1.5f, parent.textures_scale * 2f, prefab.detonateParticlesColor, 0.7f ) );
    }

    /// <summary>
    /// The new sprite is placed at once and, unless new_immediate is set, fades in from transparent
    /// over the full duration. The old sprite shrinks to zero over half the duration and is then
    /// removed.
    /// </summary>
    private void swapRemovableTextures( float duration, TableSprite old_texture, TableSprite new_texture, Vector2 point, bool new_immediate, float layer_scale ) {
        if (new_texture != null) {
            placeTexture( new_texture, point, layer_scale );
            if (!new_immediate) {
                new_texture.node.setAlphaWidget( 0 );
                tween.runAction( new_texture.node, UTweenAction.FadeToWidget( duration, 1 ) );
            }
        }

        if (old_texture != null) {
            tween.runAction( old_texture.node, UTweenAction.ScaleTo( duration * 0.5f, 0 ).then( UTweenAction.RemoveFromParent() ) );
        }
    }

    private void addLayer( StateChange change ) {
        processLayers( change, prefab.soundAddLayer );
    }

    private void removeLayer( StateChange change ) {
        processLayers( change, prefab.soundRemoveLayer );
    }

    private void removeMultiLayer( StateChange change ) {
        if (change.argument != null) {
            processMultiLayers( change, prefab.soundRemoveLayer );
        }
    }

    /// <summary>
    /// The three state ids are created in StandartLayers.init and matched here by value. Any other
    /// state is ignored.
    /// </summary>
    private void onDetonate( StateChange change ) {
        int state = change.newState;
        if (state == config.StateAddLayer) {
            addLayer( change );
        } else if (state == config.StateRemoveLayer) {
            removeLayer( change );
        } else if (state == config.StateRemoveMultiLayer) {
            removeMultiLayer( change );
        }
    }

    public override void registerStateListeners( StateRouter router ) {
        router.registerNewStateListener( config.StateZone, config.StateTag, onDetonate );
    }

    /// <summary>
    /// Single-cell layers only; multi-layer features get null here and use the other list.
    /// </summary>
    public override List<LayerTextureCreator> getLayerTexturesCreators() {
        if (isMultiLayer) {
            return null;
        }
        List<LayerTextureCreator> creators = new List<LayerTextureCreator>();

        creators.Add( createLayerTexture );

        return creators;
    }

    public override List<MultiLayerTextureCreator> getMultiLayerTexturesCreators() {
        if (!isMultiLayer) {
            return null;
        }
        List<MultiLayerTextureCreator> creators = new List<MultiLayerTextureCreator>();

        creators.Add( createMultiLayerTexture );

        return creators;
    }
}
