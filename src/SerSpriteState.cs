/*
 * Describes one named sprite state of an object and converts it to and from JSON. The animate flag
 * is stored and read only alongside a texture.
 */
using Isometry;

public class SerSpriteState : JSONSupport {

	public string stateId = string.Empty;
	public bool animateTextureChange = false;
	public string stateTexture;

	public MapSpriteStates.State stateInfo;

	/// <summary>
	/// Built on first call and cached, with the sprite looked up by texture name. Later changes to
	/// the fields don't reach the cached state.
	/// </summary>
	public MapSpriteStates.State getStateInfo() {
		if (stateInfo == null) {
			stateInfo = new MapSpriteStates.State();
			stateInfo.stateId = stateId;
			stateInfo.animateChange = animateTextureChange;
			if (stateTexture != null) {
				stateInfo.texture = MapConfig.Instance.mapSprites.getValue(stateTexture);
			}
		}
		return stateInfo;
	}

	public override JSONObject toJSON() {
		JSONObject res = new JSONObject();
		res.set("si", stateId);
		if (stateTexture != null) {
			res.set("st", stateTexture);
			res.set("atc", animateTextureChange ? 1 : 0);
		}
		return res;
	}

	public override void fromJSON(JSONObject obj) {
		stateId = obj.getString("si");
		if (obj.hasKey("st")) {
			stateTexture = obj.getString("st");
			animateTextureChange = obj.getInt("atc") > 0;
		}
	}
}
