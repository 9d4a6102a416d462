/*
 * Disables every active BoxCollider2D under a parent so clicks cannot reach it, and remembers
 * which ones it turned off. ignoreLayer then re-enables a chosen subtree, and unblockGUI
 * re-enables exactly the remembered set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockGUI {
    List<BoxCollider2D> colliders = new List<BoxCollider2D>();

    public BlockGUI(GameObject parent) {
        blockLayer(parent);
    }

    public void blockLayer(GameObject parent) {
        var list = parent.GetComponentsInChildren<BoxCollider2D>();
        
        foreach(var col in list) {
            // Only colliders that are active right now are recorded, so ones that were already off
            // stay off after unblockGUI.
            if (col.isActiveAndEnabled) {
                colliders.Add(col);
            }
        }

        setCollidersValue(colliders, false);
    }
    
    void setCollidersValue(IEnumerable<BoxCollider2D> list, bool value) {
        foreach(var col in list) {
            // A collider that carries a UIButton is switched through the button's isEnabled flag,
            // not through the collider itself.
            var btn = col.GetComponent<UIButton>();
            if (btn != null) {
                btn.isEnabled = value;
            }
            else {
                col.enabled = value;
            }

        }
    }

    public void ignoreLayer(GameObject layer) {
        var layer_colliders = layer.GetComponentsInChildren<BoxCollider2D>();
        setCollidersValue(layer_colliders, true);
    }

    public void unblockGUI() {
        setCollidersValue(colliders, true);
    }
}
