/*
 * Converts a camera border entry to and from JSON under short keys. The border type is stored as
 * its integer value, the position as an x/y/z object and the minimum day as an integer.
 */
using UnityEngine;
using Isometry;

public class SerCameraBorderInfo : JSONSupport {
	public IsoInput.CameraBorder type;
	public Vector3 position;
	public int minDay;

	public override void fromJSON(JSONObject obj) {
		type = (IsoInput.CameraBorder)obj.getInt("t");
		position = SerObject.vector3FromJson(obj.getObject("p"));
		minDay = obj.getInt("m");
	}

	public override JSONObject toJSON() {
		JSONObject res = new JSONObject();
		res.set("t", (int)type);
		res.set("p", SerObject.vector3ToJson(position));
		res.set("m", minDay);
		return res;
	}
}
