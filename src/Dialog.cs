/*
 * Holds one dialog read from JSON: its id, a show-once flag, a level-arrow flag and the ordered
 * scenes, each parsed by DialogScene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dialog : JSONSupport {
    public string dialogId = string.Empty;
    public bool showOnce;
    public bool levelArrow;

    public List<DialogScene> scenes;

    public override void fromJSON(JSONObject obj) {
        showOnce = obj.getBool("showOnce");
        levelArrow = obj.getBool("levelArrow");
        dialogId = obj.getString("dialogId");
        scenes = JSONArray.read<DialogScene>(obj.getArray("scenes"));
    }
}
