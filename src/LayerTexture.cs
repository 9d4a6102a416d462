/*
 * Describes one layer's visual, either a live sprite with its layer count or a template holding a
 * sprite function, draw zone and order from which sprites are made later. FruitCell groups these
 * per layer id, and ScoreColor pairs the text and shadow colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//describes free cell unit of table
public class LayerTexture {
    public TableSprite texture;
    public int layers;
    public int order;
    public DrawZone zone;
    public BasicAnimation.GetSprite spriteFunction;

    public LayerTexture() {}

    public LayerTexture(TableSprite texture, int layers) {
        this.texture = texture;
        this.layers = layers;
    }

    public static LayerTexture createTemplate(BasicAnimation.GetSprite spriteFunction, DrawZone zone, int order) {
        return new LayerTexture(null, 0)
        {
            spriteFunction = spriteFunction,
            zone = zone,
            order = order
        };
    }

    /// <summary>
    /// Copies only order, zone and sprite function; texture and layer count are reset, so the clone
    /// shares the delegate but owns no sprite.
    /// </summary>
    public LayerTexture cloneTemplate() {
        LayerTexture t = new LayerTexture();
        t.texture = null;
        t.layers = 0;
        t.order = this.order;
        t.zone = this.zone;
        t.spriteFunction = this.spriteFunction;
        return t;
    }
}

//describes full cell - overlapping textures for all dimensions
public class FruitCell {
    public Dictionary<int, LayerTexture> layerTextures = new Dictionary<int, LayerTexture>();
}

[Serializable]
public class ScoreColor {
    public Color text;
    public Color shadow;
}
