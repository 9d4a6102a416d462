/*
 * Reads a promoted game entry from JSON. It prefers a description in the current language and the
 * "_v2" image keys when present, and builds its ApplicationPackage from the nested "package"
 * object.
 */
using UnityEngine;

public class PromoGame: JSONSupport
{
	public ApplicationPackage package;
	public string title;
	public string description;
	public string smallIcon;
	public string bigIcon;

	private ApplicationPackage readPackage(JSONObject obj)
	{
		ApplicationPackage res = new ApplicationPackage ();
		res.androidPackage = obj.getString ("androidPackage");
		res.iosSchema = obj.getString ("iosSchema");
		res.iosAppStoreId = obj.getString ("iosAppStoreId");
		return res;
	}

	public override void fromJSON(JSONObject obj)
	{
		title = obj.getString ("title");
		description = obj.getString ("description");
		if (obj.hasKey ("descriptionLocalized")) {
			JSONObject d = obj.getObject("descriptionLocalized");
			string l = Translation.Instance.language;
			// If the current language has no entry, the plain description stays.
			if (d.hasKey (l)) {
				description = d.getString (l);
			}
		}

		// Without "image_v2" the older "image" key is used; the big icon follows the same rule.
		if (obj.hasKey ("image_v2")) {
			smallIcon = obj.getString("image_v2");
		} else {
			smallIcon = obj.getString ("image");
		}

		if (obj.hasKey ("bigImage_v2")) {
			bigIcon = obj.getString("bigImage_v2");
		} else {
			bigIcon = obj.getString ("bigImage");
		}

		package = readPackage (obj.getObject ("package"));
	}
}
