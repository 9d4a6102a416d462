/*
 * Parses one dialog scene as the list of layers in its JSON "layers" array.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogScene : JSONSupport {
    public List<DialogLayer> layers;

    public override void fromJSON(JSONObject obj) {
        layers = JSONArray.read<DialogLayer>(obj.getArray("layers"));
    }
}
