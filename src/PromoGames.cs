/*
 * The studio's other games that the server asks the game to promote (the "promo" object of the
 * /auth/ answer): {"games": [PromoGame, ...], "popup": 0, "bottom": 1}. "games" lists every
 * promoted game in order; each other key is a place in the game ("popup" for the cross-promo
 * pop-up, "bottom" for the map's promo button) holding the index of the game shown there. A place
 * that is absent or out of range shows nothing. Without a promo object there is nothing to
 * promote.
 */
using System.Collections.Generic;

public class PromoGames : JSONSupport
{
	private const string GAMES_KEY = "games";

	private List<PromoGame> _games = new List<PromoGame>();
	private Dictionary<string, int> _places = new Dictionary<string, int>();

	public List<PromoGame> getAllPromos()
	{
		return new List<PromoGame>(_games);
	}

	public PromoGame getPromo(string place)
	{
		int index;
		if (_places.TryGetValue(place, out index) && index >= 0 && index < _games.Count) {
			return _games[index];
		}
		return null;
	}

	public override void fromJSON(JSONObject obj)
	{
		_games = new List<PromoGame>();
		_places = new Dictionary<string, int>();
		JSONArray games = obj.getArray(GAMES_KEY);
		if (games != null) {
			_games = JSONArray.read<PromoGame>(games);
		}
		foreach (string key in obj.Keys) {
			object value = obj.root[key];
			if (key != GAMES_KEY && (value is long || value is int || value is double)) {
				_places[key] = obj.getInt(key);
			}
		}
	}
}
