// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the calls the client in
// src/Api*.cs makes (POSTs of JSON under GameConfig.ApiUrl). It keeps each player's record, applies the
// pending actions sent under "pa" with the game's own PendingAction classes (so client and server agree
// on coins, boosters, levels and tasks), hands out the promo object its data file holds (if any), gives
// payment ids but never confirms a payment nor invents a pending one. Requests are handled one at a time on a
// background thread, under a lock, touching only plain Player / PendingAction / JSON objects (never Api.Instance
// or the engine's objects).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class GameServer
{
	const string DeviceProvider = "device";
	const int RandomFriends = 10;
	const int ReferralCoins = 500;

	static readonly Regex PaymentIdPath = new Regex("^/play/eco/product/([^/]+)/payment_id/$");

	readonly object _lock = new object();
	HttpListener _listener;
	Thread _thread;
	string _file;
	Dictionary<string, ServerRecord> _records;
	JSONObject _promo;

	public int port { get; private set; }

	/// <summary>
	/// The value for GameConfig.ApiUrl: the client appends "/auth/", "/play/update_me/" and so on.
	/// </summary>
	public string url
	{
		get { return "http://127.0.0.1:" + port + GameConfig.ProductionEndpoint; }
	}

	/// <summary>
	/// $GAME_SERVER_DATA, else server.json in $GAME_DATA_PATH, else in "game-data" under the temp folder.
	/// </summary>
	public static string defaultDataFile
	{
		get {
			string file = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (!string.IsNullOrEmpty(file)) {
				return file;
			}
			string folder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(folder)) {
				folder = Path.Combine(Path.GetTempPath(), "game-data");
			}
			return Path.Combine(folder, "server.json");
		}
	}

	/// <summary>
	/// Starts listening on 127.0.0.1:port (0 picks a free port). The records are read from and saved
	/// to data_file (null: defaultDataFile).
	/// </summary>
	public static GameServer start(int port = 0, string data_file = null)
	{
		registerActions();
		GameServer server = new GameServer();
		server._file = data_file ?? defaultDataFile;
		server._records = ServerRecord.load(server._file, out server._promo);
		for (int attempt = 0; ; attempt++) {
			server.port = port != 0 ? port : freePort();
			server._listener = new HttpListener();
			server._listener.Prefixes.Add("http://127.0.0.1:" + server.port + "/");
			try {
				server._listener.Start();
				break;
			} catch (HttpListenerException) {
				server._listener.Close();
				if (port != 0 || attempt >= 5) {
					throw;
				}
			}
		}
		server._thread = new Thread(server.listen) { IsBackground = true, Name = "GameServer" };
		server._thread.Start();
		return server;
	}

	public void stop()
	{
		_listener.Close();
		_thread.Join(2000);
	}

	/// <summary>
	/// A copy of the stored player, or null when there is none with that id.
	/// </summary>
	public Player getPlayer(string player_id)
	{
		lock (_lock) {
			ServerRecord record;
			if (player_id == null || !_records.TryGetValue(player_id, out record)) {
				return null;
			}
			return JSONObject.read<Player>(record.player.toJSON());
		}
	}

	// The same types the client registers (ApiPendingActions' constructor), so that PendingAction.create
	// rebuilds the actions sent to the server; registered here on the starting thread, before any request.
	static void registerActions()
	{
		PendingAction.registerActionType(PendingAction.Type.LevelPassed, LevelPassedAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.ApproveTask, ApproveTaskAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.UseCoins, UseCoinsAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.BuyInnerProduct, BuyInnerProductAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.UseBooster, UseBoosterAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.DailyBonusReward, DailyBonusRewardAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.UnlimitedLivesGift, UnlimitedLivesGiftAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.ChangeNickname, ChangeNicknameAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.FinishDay, FinishDayAction.getCreator());
		PendingAction.registerActionType(PendingAction.Type.PrizeForTask, PrizeForTaskAction.getCreator());
	}

	static int freePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int free = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return free;
	}

	void listen()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = _listener.GetContext();
			} catch (Exception) {
				return; // stopped
			}
			try {
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd();
				}
				JSONObject reply;
				lock (_lock) {
					reply = answer(context.Request.Url.AbsolutePath, new JSONObject(body));
				}
				byte[] bytes = Encoding.UTF8.GetBytes(reply != null ? reply.ToString() : "{\"success\":false}");
				context.Response.StatusCode = reply != null ? 200 : 404;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			} catch (Exception e) {
				if (_listener.IsListening) {
					Console.Error.WriteLine("[game server] " + e);
				}
				try {
					context.Response.StatusCode = 500;
				} catch (Exception) {
				}
			}
			try {
				context.Response.Close();
			} catch (Exception) {
			}
		}
	}

	/// <summary>
	/// The reply to one call, or null for an unknown path (404).
	/// </summary>
	JSONObject answer(string path, JSONObject request)
	{
		if (path.StartsWith(GameConfig.ProductionEndpoint)) {
			path = path.Substring(GameConfig.ProductionEndpoint.Length);
		}
		if (path == "/ping/") {
			JSONObject data = new JSONObject();
			data.set("ping", "pong");
			data.set("serverTime", TimeUtilsMS.Now);
			return reply(true, data.root);
		}
		if (path == "/auth/") {
			JSONObject reply_obj = auth(request);
			ServerRecord.save(_file, _records, _promo);
			return reply_obj;
		}
		if (!isPlayCall(path)) {
			return null;
		}
		// Wrapped calls: {token, playerId, data, pa?}; the reply carries pa, the player and data.
		ServerRecord record;
		string player_id = request.getString("playerId");
		if (player_id == null || !_records.TryGetValue(player_id, out record) || record.session.Length == 0 || record.session != request.getString("token")) {
			JSONObject denied = reply(false, new JSONObject().root);
			denied.set("pa", false);
			return denied;
		}
		JSONObject data_in = request.getObject("data") ?? new JSONObject();
		bool had_actions = request.hasKey("pa");
		applyActions(record, request.getArray("pa"));
		bool success = true;
		object data_out = new JSONObject().root;
		Match payment = PaymentIdPath.Match(path);
		if (payment.Success) {
			// An id for the store purchase; nothing is recorded as paid.
			JSONObject ids = new JSONObject();
			ids.set("paymentId", Guid.NewGuid().ToString("N"));
			ids.set("shortPaymentId", Guid.NewGuid().ToString("N").Substring(0, 8));
			data_out = ids.root;
		} else if (path == "/play/eco/check_transaction/") {
			// Never confirmed: the client reads this as a failed transaction.
			JSONObject check = new JSONObject();
			check.set("success", false);
			check.set("alreadyPurchased", false);
			data_out = check.root;
		} else if (path == "/play/eco/accept_payment/") {
			// No pending payment is ever listed, so there is none to accept.
			success = false;
		} else if (path == "/play/friends/") {
			data_out = friends(record, new HashSet<string>(JSONArray.readString(data_in.getArray("ids"))), int.MaxValue).root;
		} else if (path == "/play/friends-random/") {
			data_out = friends(record, null, RandomFriends).root;
		} else if (path == "/play/friends-ref/") {
			// A referral token is the id of a friend listed in the player's referral list; each pays once.
			success = record.player.referral.Remove(data_in.getString("token") ?? string.Empty);
			if (success) {
				record.player.coins += ReferralCoins;
			}
			JSONObject data = new JSONObject();
			data.set("player", record.player.toJSON());
			data_out = data.root;
		} else if (path == "/play/reset-progress/") {
			resetProgress(record.player);
		}
		ServerRecord.save(_file, _records, _promo);
		JSONObject result = reply(success, data_out);
		if (had_actions) {
			result.set("pa", true);
		}
		result.set("player", record.player.toJSON());
		return result;
	}

	static bool isPlayCall(string path)
	{
		return path == "/play/update_me/" || path == "/play/reset-progress/" || path == "/play/friends/" ||
			path == "/play/friends-random/" || path == "/play/friends-ref/" || path == "/play/eco/check_transaction/" ||
			path == "/play/eco/accept_payment/" || PaymentIdPath.IsMatch(path);
	}

	static JSONObject reply(bool success, object data)
	{
		JSONObject obj = new JSONObject();
		obj.set("success", success);
		obj.root["data"] = data;
		obj.set("serverTime", TimeUtilsMS.Now);
		return obj;
	}

	/// <summary>
	/// Applies the actions in order, each id once; an action the player can't take is left out, as the
	/// client leaves it out too.
	/// </summary>
	static void applyActions(ServerRecord record, JSONArray actions)
	{
		foreach (PendingAction action in PendingAction.readArray(actions)) {
			if (action.id != null && record.applied.Contains(action.id)) {
				continue;
			}
			if (action.apply(record.player) && action.id != null) {
				record.applied.Add(action.id);
			}
		}
	}

	/// <summary>
	/// /auth/: {auth: [{providerId, userId, token, userLanguage, userCountry}...], player, a_token?,
	/// platform}. The player is the one an entry (in order) or the remembered a_token leads to, else a
	/// new one; every entry is linked to it. A device entry must bring the token it first came with.
	/// </summary>
	JSONObject auth(JSONObject request)
	{
		List<JSONObject> entries = new List<JSONObject>();
		JSONArray list = request.getArray("auth");
		for (int i = 0; list != null && i < list.Count; i++) {
			JSONObject entry = list.getObject(i);
			if (entry != null && !string.IsNullOrEmpty(entry.getString("providerId")) &&
				!string.IsNullOrEmpty(entry.getString("userId")) && !string.IsNullOrEmpty(entry.getString("token"))) {
				entries.Add(entry);
			}
		}
		if (entries.Count == 0) {
			return reply(false, new JSONObject().root);
		}
		ServerRecord record = null;
		foreach (JSONObject entry in entries) {
			string key = authKey(entry);
			ServerRecord owner = findByAuth(key);
			if (owner == null) {
				continue;
			}
			if (entry.getString("providerId") == DeviceProvider && owner.auth[key] != entry.getString("token")) {
				return reply(false, new JSONObject().root);
			}
			record = owner;
			break;
		}
		string a_token = request.getString("a_token");
		if (record == null && !string.IsNullOrEmpty(a_token)) {
			foreach (ServerRecord r in _records.Values) {
				if (r.authToken == a_token) {
					record = r;
					break;
				}
			}
		}
		long now = TimeUtilsMS.Now;
		if (record == null) {
			record = newRecord(entries[0], now);
		}
		foreach (JSONObject entry in entries) {
			string key = authKey(entry);
			ServerRecord owner = findByAuth(key);
			if (owner != null && owner != record) {
				owner.auth.Remove(key);
			}
			if (!record.auth.ContainsKey(key)) {
				record.auth[key] = entry.getString("token");
			}
			string provider = entry.getString("providerId");
			if (provider != DeviceProvider && record.player.service_id == null) {
				record.player.service_id = SocialFriend.SocialPrefix + entry.getString("userId");
			}
		}
		record.player.launch += 1;
		record.player.previousLaunch = record.lastLaunch > 0 ? record.lastLaunch : now;
		record.lastLaunch = now;
		record.session = Guid.NewGuid().ToString("N");
		if (record.authToken.Length == 0) {
			record.authToken = Guid.NewGuid().ToString("N");
		}
		JSONObject data = new JSONObject();
		data.set("token", record.session);
		data.set("a_token", record.authToken);
		data.set("serverTime", now);
		data.set("player", record.player.toJSON());
		if (_promo != null) {
			data.set("promo", _promo);
		}
		return reply(true, data.root);
	}

	static string authKey(JSONObject entry)
	{
		return entry.getString("providerId") + ":" + entry.getString("userId");
	}

	ServerRecord findByAuth(string key)
	{
		foreach (ServerRecord record in _records.Values) {
			if (record.auth.ContainsKey(key)) {
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// A new player starts as an offline one does: no coins, no levels, no boosters.
	/// </summary>
	ServerRecord newRecord(JSONObject entry, long now)
	{
		ServerRecord record = new ServerRecord();
		Player player = record.player;
		do {
			player.playerId = "p" + Guid.NewGuid().ToString("N").Substring(0, 12);
		} while (_records.ContainsKey(player.playerId));
		player.name = string.Empty;
		player.photo = string.Empty;
		player.country = entry.getString("userCountry") ?? string.Empty;
		player.level = new List<int>();
		player.created = now;
		_records[player.playerId] = record;
		return record;
	}

	/// <summary>
	/// Other players as PlayerShort: those whose service id is listed (ids), or any (ids null), at most max.
	/// </summary>
	JSONArray friends(ServerRecord me, HashSet<string> ids, int max)
	{
		List<PlayerShort> list = new List<PlayerShort>();
		foreach (ServerRecord record in _records.Values) {
			Player p = record.player;
			if (record == me || list.Count >= max || (ids != null && (p.service_id == null || !ids.Contains(p.service_id)))) {
				continue;
			}
			list.Add(new PlayerShort { playerId = p.playerId, name = p.name, photo = p.photo, coins = p.coins,
				country = p.country, level = p.level, service_id = p.service_id });
		}
		return JSONArray.toArray(list);
	}

	/// <summary>
	/// The game's progress starts again; the player's identity, launches, payments and daily-bonus day stay.
	/// </summary>
	static void resetProgress(Player player)
	{
		player.coins = 0;
		player.level = new List<int>();
		player.boosters = new List<int>();
		player.completedTasks = new List<CompletedTask>();
		player.finishedDay = 0;
		player.unlimitedLifesStartTime = 0;
		player.unlimitedLifesDuration = 0;
	}
}
