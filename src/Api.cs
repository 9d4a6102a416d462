/*
 * Client for the game server. It signs in either online through /auth/ or offline with a stored
 * player, and keeps the session token, the server clock offset, promotion data and the current
 * player. Every request runs as a coroutine through apiRequest, which posts JSON and can retry
 * after network errors. apiAuthRequest wraps a payload with the token and player id, and sends
 * queued pending actions along with it. Whether the server accepts them decides if they are
 * confirmed or put back. Assigning currentPlayer passes the player to the pending-action queue and
 * raises signalPlayerUpdated. One shared instance is used until relogin discards it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Api {
    #region DataTypes
    public delegate void CallbackApi(bool success, JSONType json);
    /// <summary>
    /// Key in KeyValue for the persistent auth token. That token outlives the in-memory session
    /// token in _token.
    /// </summary>
    private const string STORAGE_AUTH_TOKEN = "auth.token"; 
    #endregion DataTypes

    #region Variables
    private Player _current_player = new Player();
    private PromoGames _promo = new PromoGames();
    /// <summary>
    /// Session token from the last /auth/ reply, sent with every apiAuthRequest. Offline sign-in
    /// sets it to empty.
    /// </summary>
    private string _token;
    /// <summary>
    /// Client milliseconds minus server milliseconds. It stays zero until a reply carries a
    /// positive serverTime.
    /// </summary>
    private long _serverTimeDiff;
    #endregion Variables

    #region Signals
    public SignalPlayer signalPlayerUpdated = new SignalPlayer();
    #endregion

    #region Properties
    public Player currentPlayer {
        get {
            return _current_player;
        }
        // The player is marked as the local one before the pending-action queue receives its id
        // and data. Listeners are signalled only after that, so they see the updated queue.
        set {
            _current_player = value;
            _current_player.isMe = true;
            var pa = ApiPendingActions.Instance;
            pa.setPlayerId(_current_player.playerId);
            pa.updatePlayer(_current_player, false);
            this.signalPlayerUpdated.Invoke(_current_player);
        }
    }

    public void notifyPlayerUpdated() {
        this.signalPlayerUpdated.Invoke(_current_player);
    }
    public PromoGames promoGames {
        get {
            return _promo;
        }
    }

    public bool isFirstLaunch {
        get {
            return this._current_player.launch == 1;
        }
    }

    private string authToken {
        get {
            return KeyValue.readString(STORAGE_AUTH_TOKEN, String.Empty);
        }
        // The write is flushed right away, so a new token is stored even if the app stops soon
        // after.
        set {
            KeyValue.writeString(STORAGE_AUTH_TOKEN, value);
            KeyValue.flush();
        }
    }
    public void resetAuthToken() {
        this.authToken = String.Empty;
    }
    #endregion Properties

    #region Private methods
    /// <summary>
    /// Fills only a language or country that is null, and leaves values already set untouched. The
    /// items are changed in place, and the same list is returned.
    /// </summary>
    private List<SocialAuthData> prepareAuthData(List<SocialAuthData> data) {
        string lang = Translation.Instance.language;
        string countryCode = PreciseLocale.GetRegion().ToLower();
        foreach(var item in data) {
            if(item.userLanguage == null) {
                item.userLanguage = lang;
            }
            if(item.userCountry == null) {
                item.userCountry = countryCode;
            }
        }
        return data;
    }

    public string getSupportedLanguage() {
        return Translation.Instance.language;
    }


    private void readPromoInfo(JSONObject response) {
        if(response.hasKey("promo")) {
            this._promo = JSONObject.read<PromoGames>(response.getObject("promo"));
        }
    }

    /// <summary>
    /// Returns null when the "player" key is missing, its object is null, or playerId is null or
    /// empty. updatePlayer ignores a null player, so such replies leave the current player as it
    /// is.
    /// </summary>
    public Player readPlayerFromResponse(JSONObject response) {
        if(response.hasKey("player")) {
            JSONObject player_data = response.getObject("player");
            if(player_data != null) {
                Player player = JSONObject.read<Player>(player_data);
                if(player.playerId != null && player.playerId.Length > 0) {
                    return player;
                }
            }
        }
        return null;
    }

    private void updatePlayer(Player player) {
        if(player != null) {
            // Uses the current clock offset. initFromServerResponse therefore reads serverTime
            // before it calls this method.
            player.createdLocal = this.serverTimeToClient(player.created);

            ApiOnline.offlinePlayer = player;
            this.currentPlayer = player;
            Statistics2.logLevelUp(this.currentPlayer.level.Count + 1);
        }
    }

    public void updatePlayerFromResponse(JSONObject response) {
        Player player = this.readPlayerFromResponse(response);
        this.updatePlayer(player);
    }

    private void initFromServerResponse(JSONObject response, CallbackSuccess callback) {
        JSONObject player_data = response.getObject("player");
        string token = response.getString("token");

        // A missing player or token reports failure before any stored state, token or offset is
        // changed.
        if(player_data == null || token == null || token.Length == 0) {
            callback(false);
            return;
        }


        // The secured store is keyed to the new player id before the token and player are set.
        SecuredKeyValue.init(player_data.getString("playerId"));
        this._token = token;
        string authToken = response.getString("a_token");
        if(authToken != null && authToken.Length > 0) {
            this.authToken = authToken;
        }
        if(response.hasKey("serverTime")) {
            long serverTime = response.getLong("serverTime");
            if(serverTime > 0) {
                // Example: Now is 1,000,500 and serverTime is 1,000,000, so the offset is 500.
                // serverTimeToClient(2,000) then gives 2,500.
                this._serverTimeDiff = TimeUtilsMS.Now - serverTime;
            }
        }
        this.readPromoInfo(response);
        var player = this.readPlayerFromResponse(response);
        this.updatePlayer(player);
        callback(true);
    }

    /// <summary>
    /// Reuses ApiOnline.offlinePlayer when one exists, otherwise creates a new one. The session
    /// token is cleared and promotions and the clock offset are not touched.
    /// </summary>
    public void authenticateOffline(CallbackVoid callback) {
        var player = ApiOnline.offlinePlayer;
        if(player == null) {
            player = ApiOnline.createOfflinePlayer();
            Debug.Log("[ONLINE] Create new offline player");
        } else {
            Debug.Log("[ONLINE] Use previous player");
        }
        SecuredKeyValue.init(player.playerId);
        _token = string.Empty;
        this.updatePlayer(player);
        callback();
    }

    public void authenticate(List<SocialAuthData> data, CallbackSuccess callback) {
        data = prepareAuthData(data);
        JSONObject request_data = new JSONObject();
        request_data.set<SocialAuthData>("auth", data);
        request_data.set("player", new JSONObject());
        string auth_token = this.authToken;
        if(auth_token != null && auth_token.Length > 0) {
            request_data.set("a_token", authToken);
        }
        request_data.set("platform", "android");
        Api.CallbackApi on_response = delegate(bool success, JSONType result) {
            if(!success) {
                callback(success);
                return;
            }
            this.initFromServerResponse(result.toObject(), callback);
        };
        // extract_data is true, so a successful reply hands only its "data" field to
        // initFromServerResponse. There is no retry on network errors.
        EachSecond.startCoroutine(apiRequest("/auth/", request_data, on_response, false, true));
    }

    private IEnumerator apiRequest(string url, JSONObject data, Api.CallbackApi callback, bool repeat_on_fail = false, bool extract_data = true) {
        string o_data = data.ToString();
        // The time and random query values make every call URL different.
        string call_url = GameConfig.ApiUrl + url + "?t=" + TimeUtilsMS.Now.ToString() + "&r=" + UnityEngine.Random.value.ToString();
        var encoding = new System.Text.UTF8Encoding();
        var raw_data = encoding.GetBytes(o_data);
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "text/json");
        postHeader.Add("Content-Length", raw_data.Length.ToString() );
        bool success = false;
        bool netword_success = false;
        bool first_made = false;
        JSONType result = null;
        // Waits 0.5 s between tries. It repeats only while no response has arrived and
        // repeat_on_fail is set. A reply with success false counts as a network success and is not
        // retried.
        do {
            if(first_made) {
                yield return new WaitForSeconds(0.5f);
            }
            first_made = true;
            var request = new WWW(call_url, raw_data, postHeader);
            yield return request;

            if(request.error != null) {
                Debug.LogWarning("Request error: " + request.error + " " + call_url);
            } else {
                netword_success = true;
                var response_str = encoding.GetString(request.bytes);
                JSONObject response = new JSONObject(response_str);
                success = response.getBool("success");
                // With extract_data, result holds "data" only on success. Without it, result is
                // the whole reply whatever the success flag says.
                if(success && extract_data) {
                    result = response.get("data");
                }
                if(!extract_data) {
                    result = new JSONType(response.root);
                }
            }
            request.Dispose();
        } while(!netword_success && repeat_on_fail);
        // The callback never receives null: failures and empty replies get an empty object.
        if(result == null) {
            result = JSONType.createEmptyObject();
        }
        callback(success, result);
    }

    public void apiAuthRequest(string url, JSONObject data, Api.CallbackApi callback, bool repeat_on_fail = false) {
        // When offline the call fails at once with an empty object, and queued actions stay in the
        // queue.
        if(!ApiOnline.isOnline) {
                callback(false, JSONType.createEmptyObject());
            return;
        }
        JSONObject request_data = new JSONObject();
        request_data.set("token", _token);
        request_data.set("playerId", this.currentPlayer.playerId);
        request_data.set("data", data);
        // Takes the queued actions out of the queue. They travel under "pa" and must be returned
        // if the server does not accept them.
        var actions = ApiPendingActions.Instance.takePendingActions();
        if(actions.Count > 0) {
            request_data.set("pa", JSONArray.toArray(actions));
        }

        // extract_data is false, so data_obj is the whole reply. Its "pa" flag decides whether the
        // sent actions are confirmed or put back in the queue. A "player" in the reply updates the
        // current player, and the inner "data" goes to the caller.
        EachSecond.startCoroutine(apiRequest(url, request_data, delegate(bool success, JSONType json) {
            JSONObject data_obj = json.toObject();
            bool actionsResponse = false;
            JSONType jd = null;
            if(data_obj != null) {
                if(actions.Count > 0) {
                    actionsResponse = data_obj.getBool("pa");
                    if(!actionsResponse) {
                        ApiPendingActions.Instance.returnPendingActions(actions);
                    } else {
                        ApiPendingActions.Instance.confirmDelivery();
                    }
                }
                if(data_obj.hasKey("player")) {
                    this.updatePlayerFromResponse(data_obj);
                }
                jd = data_obj.get("data");
            }
            if(jd == null) {
                jd = JSONType.createEmptyObject();
            }
            // Runs after every reply, whatever the outcome, and after any actions have been
            // returned or confirmed.
            ApiPendingActions.Instance.confirmPendingActionsDelivered();
            callback(success, jd);
        }, repeat_on_fail, false));
    }



    public void resetProgress(CallbackSuccess callback) {
        JSONObject data = new JSONObject();
        Api.Instance.apiAuthRequest("/play/reset-progress/", data, delegate(bool success, JSONType json) {
            callback(success);
        }, false);
    }

    public void apiPing(CallbackSuccess callback) {
        JSONObject data = new JSONObject();
        var url = "/ping/";
        EachSecond.startCoroutine(apiRequest(url, data, delegate(bool success, JSONType json) {
            bool result = false;
            if(success) {
                JSONObject raw_data = json.toObject();
                // Reports true only when the server says success and the reply data holds a "ping"
                // key.
                if(raw_data.hasKey("ping")) {
                    result = true; 
                }
            }

            callback(result);
        }, false));
    }
    #endregion

    #region Public methods
    public long serverTimeToClient(long time) {
        return time + _serverTimeDiff;
    }

    /// <summary>
    /// Inverse of serverTimeToClient, using the same offset.
    /// </summary>
    public long clientTimeToServer(long time) {
        return time - _serverTimeDiff;
    }
    #endregion

    #region static
    private static Api instance;

    /// <summary>
    /// Clears the stored auth token and resets the level and pending-action singletons. Then it
    /// drops this instance, so the next Instance access builds a fresh Api with a new Player, no
    /// token and a zero offset.
    /// </summary>
    public static void relogin() {
        Api.Instance.authToken = String.Empty;
        ApiLevel.relogin();
        ApiPendingActions.relogin();
        Api.instance = null;
    }

    /// <summary>
    /// Created lazily on first access.
    /// </summary>
    public static Api Instance { get {
            if(instance == null) {
                instance = new Api();
            }
            return instance;
        }
    }
    #endregion 
}
