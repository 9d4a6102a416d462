/// <summary>
/// Describes one kind of aim: its type name, the texts for win and loss, and a hardness factor that
/// defaults to 1. The constructor is private, so instances come only from create or from
/// deserialization.
/// </summary>
[System.Serializable]
public class AimInfo
{
	public int taskType;
	public string taskTypeName;
	public string description;
	public string winText;
	public string loseTextSome;
	public string loseTextCount;
	public float hardness = 1;

	private AimInfo()
	{
	}

	public string getIconName( int taskTag = 0 )
	{
		// A taskTag of 0 or below gives the plain type name; otherwise the tag is appended, so
		// name "x" with tag 3 gives "x_3".
		return taskTag > 0 ? this.taskTypeName + "_" + taskTag : this.taskTypeName;
	}

	public static AimInfo create( string taskTypeName, string description = "", string winText = "", string loseTextSome = "", string loseTextCount = "", float hardness = 1f )
	{
		return new AimInfo
		{
			taskTypeName = taskTypeName,
			description = description,
			winText = winText,
			loseTextSome = loseTextSome,
			loseTextCount = loseTextCount,
			hardness = hardness
		};
	}
}
