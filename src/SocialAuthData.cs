/*
 * One identity sent to the server's /auth/: a social account or the device itself. The language
 * and country may be left null; Api fills them before the request is sent.
 */
public class SocialAuthData : JSONSupport
{
	public string providerId;
	public string userId;
	public string token;
	public string userLanguage;
	public string userCountry;

	public override JSONObject toJSON()
	{
		JSONObject obj = new JSONObject();
		obj.set("providerId", providerId);
		obj.set("userId", userId);
		obj.set("token", token);
		obj.set("userLanguage", userLanguage);
		obj.set("userCountry", userCountry);
		return obj;
	}
}
