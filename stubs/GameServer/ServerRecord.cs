// Stand-in for the game server's storage: one record per player (the game's own Player, the sign-in
// entries that lead to it, the session and remembered tokens, the ids of the pending actions already
// applied). All records go to one JSON file, rewritten after every change, so a restarted host gets the
// same players back; the file's "promo" object (the games to promote, none unless written there) is kept.
using System;
using System.Collections.Generic;
using System.IO;

class ServerRecord
{
	public Player player = new Player();
	// "providerId:userId" → the token that came with it the first time.
	public Dictionary<string, string> auth = new Dictionary<string, string>();
	public HashSet<string> applied = new HashSet<string>();
	public string session = string.Empty;
	public string authToken = string.Empty;
	public long lastLaunch;

	public JSONObject toJSON()
	{
		JSONObject obj = new JSONObject();
		obj.set("player", player.toJSON());
		JSONObject auth_obj = new JSONObject();
		foreach (var item in auth) {
			auth_obj.set(item.Key, item.Value);
		}
		obj.set("auth", auth_obj);
		obj.set("applied", JSONArray.toArray(new List<string>(applied)));
		obj.set("session", session);
		obj.set("a_token", authToken);
		obj.set("lastLaunch", lastLaunch);
		return obj;
	}

	public static ServerRecord fromJSON(JSONObject obj)
	{
		ServerRecord record = new ServerRecord();
		record.player = JSONObject.read<Player>(obj.getObject("player"));
		JSONObject auth_obj = obj.getObject("auth");
		if (auth_obj != null) {
			foreach (string key in auth_obj.Keys) {
				record.auth[key] = auth_obj.getString(key);
			}
		}
		record.applied = new HashSet<string>(JSONArray.readString(obj.getArray("applied")));
		record.session = obj.getString("session") ?? string.Empty;
		record.authToken = obj.getString("a_token") ?? string.Empty;
		record.lastLaunch = obj.getLong("lastLaunch");
		return record;
	}

	public static Dictionary<string, ServerRecord> load(string file, out JSONObject promo)
	{
		Dictionary<string, ServerRecord> records = new Dictionary<string, ServerRecord>();
		promo = null;
		if (file == null || !File.Exists(file)) {
			return records;
		}
		JSONObject root = new JSONObject(File.ReadAllText(file));
		promo = root.getObject("promo");
		JSONArray list = root.getArray("players");
		for (int i = 0; list != null && i < list.Count; i++) {
			ServerRecord record = fromJSON(list.getObject(i));
			if (record.player.playerId != null) {
				records[record.player.playerId] = record;
			}
		}
		return records;
	}

	public static void save(string file, Dictionary<string, ServerRecord> records, JSONObject promo)
	{
		if (file == null) {
			return;
		}
		JSONArray list = new JSONArray();
		foreach (ServerRecord record in records.Values) {
			list.Add(record.toJSON());
		}
		JSONObject obj = new JSONObject();
		obj.set("players", list);
		if (promo != null) {
			obj.set("promo", promo);
		}
		string folder = Path.GetDirectoryName(Path.GetFullPath(file));
		Directory.CreateDirectory(folder);
		string temp = file + ".tmp";
		File.WriteAllText(temp, obj.ToString());
		File.Move(temp, file, true);
	}
}
