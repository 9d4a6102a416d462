using UnityEngine;
using System.Collections.Generic;

	/// <summary>
	/// Сериализованное представление анимации спрайтов
	/// </summary>
public class SerSpriteAnimation : JSONSupport {
	/// <summary>
	/// мспользуемые в анимации спрайты
	/// </summary>
	public List<string> sprites;
	/// <summary>
	/// Используемые состояния
	/// </summary>
	public List<string> states;
	/// <summary>
	/// скорость анимации спрайтов
	/// </summary>
	public int FPS = 1;

	public override JSONObject toJSON() {
		JSONObject res = new JSONObject();
		res.set("f", FPS);
		res.set("sp", JSONArray.toArray(sprites));
		res.set("st", JSONArray.toArray(states));
		return res;
	}
	public override void fromJSON(JSONObject obj) {
		FPS = obj.getInt("f");
		sprites = JSONArray.readString(obj.getArray("sp"));
		states = JSONArray.readString(obj.getArray("st"));
	}

	public	List<Sprite> getSpritesList(){
		List<Sprite> result = new List<Sprite>();
		foreach (string sprite in sprites) {
			result.Add(MapConfig.Instance.mapSprites.getValue(sprite));
		}
		return result;
	}
}
