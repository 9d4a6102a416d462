/*
 * The player's chosen name. Refused when empty. JSON: {nick}.
 */

public class ChangeNicknameAction : PendingAction
{
	public string nickname;

	public override Type type
	{
		get { return Type.ChangeNickname; }
	}

	/// <summary>
	/// Whitespace-only names are refused too and leave the player unchanged; the stored nickname is
	/// trimmed.
	/// </summary>
	public override bool apply(Player player)
	{
		if (nickname == null || nickname.Trim().Length == 0) {
			return false;
		}
		player.nickname = nickname.Trim();
		return true;
	}

	/// <summary>
	/// The JSON keeps the untrimmed name; apply trims it again.
	/// </summary>
	protected override void writeFields(JSONObject obj)
	{
		obj.set("nick", nickname);
	}

	protected override void readFields(JSONObject obj)
	{
		nickname = obj.getString("nick");
	}

	public static Creator getCreator()
	{
		return () => new ChangeNicknameAction();
	}
}
