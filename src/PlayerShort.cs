/*
 * Short player record used in lists such as friends, with JSON mapping and a display name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerShort : JSONSupport
{
	public string playerId = null;

	private string _name = string.Empty;
	public string name
	{
		get {
			// The player's own record without a social account shows the translated "Me". toJSON
			// writes through this getter, so that label is stored in place of _name.
			if(isMe && socialAccount == null)
			{
				return Translation.@_("Me");
			}
			return _name;
		}
		set {
			_name = value;
		}
	}

	public string photo;
	public int coins;
	public string country;
	public List<int> level;
	public string service_id = null;
	public bool isMe = false;
	public SocialFriend socialAccount = null;

	public override void fromJSON(JSONObject obj)
	{
		playerId = obj.getString ("playerId");
		name = obj.getString ("name");
		photo = obj.getString ("photo");
		coins = obj.getInt ("coins");
		country = obj.getString ("country");
		level = JSONArray.readInt (obj.getArray ("level"));
		service_id = obj.getString ("service_id");
		// When "service_id" is absent, "sid" is read instead.
		if (service_id == null) {
			service_id = obj.getString ("sid");
		}
	}

	public override JSONObject toJSON()
	{
		JSONObject obj = new JSONObject ();
		obj.set ("playerId", playerId);
		obj.set ("name", name);
		obj.set ("photo", photo);
		obj.set ("coins", coins);
		obj.set ("country", country);
		obj.set ("level", JSONArray.toArray (level));
		obj.set ("service_id", service_id);
		return obj;
	}

	public bool isNative
	{
		// True once a social account is attached.
		get { return socialAccount != null; }
	}
}
