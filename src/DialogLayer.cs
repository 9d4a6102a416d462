/*
 * Parses one dialog layer from JSON as a text layer or as a sprite layer with an optional
 * horizontal flip.
 */
using UnityEngine;

public class DialogLayer : JSONSupport {
    public enum Type {
        Text,
        Sprite,
        Unknown
    }

    public Type type = Type.Unknown;
    public int x;
    public int y;

    public string text;

    public bool flip_x;
    public string sprite;

    public override void fromJSON(JSONObject obj) {
        // Any type string other than "text" or "sprite" leaves type as Unknown, and the layer's
        // text and sprite stay unset.
        string type_str = obj.getString("type");
        if (type_str == "text") {
            type = Type.Text;
            text = obj.getString("text");
        } else if (type_str == "sprite") {
            type = Type.Sprite;
            sprite = obj.getString("sprite");
            flip_x = obj.getBool("flip_x");
        }

        // The position is read for every layer, Unknown ones included.
        x = obj.getInt("x");
        y = obj.getInt("y");
    }
}
