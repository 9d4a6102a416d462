/// <summary>
/// One target within an aim list: how many of a task remain and how many have been collected, read
/// from JSON by looking up the task name. changeQuantity counts a part down. Only CountDown parts
/// can report finished; Score parts never finish on their own, and their score is collected times
/// scoreModeMultiplier.
/// </summary>
[System.Serializable]
public class AimPart : JSONSupport
{
	public enum Mode
	{
		CountDown,
		Score
	}

	public int totalOriginal = 10;
	public int remaining;
	public int collected;
	public int partId;
	public int slotId;
	public Mode mode;
	public AimInfo aimInfo;

	public int taskType;
	public int taskTag;
	public int scoreModeMultiplier;

	public string helperTextureId;

	public AimPart()
	{
	}

	public AimPart clone()
	{
		// aimInfo is shared by reference, not copied.
		return new AimPart()
		{
			remaining = this.remaining,
			collected = this.collected,
			partId = this.partId,
			slotId = this.slotId,
			mode = this.mode,
			totalOriginal = this.totalOriginal,
			aimInfo = this.aimInfo,
			taskType = this.taskType,
			taskTag = this.taskTag,
			scoreModeMultiplier = this.scoreModeMultiplier,
			helperTextureId = this.helperTextureId
		};
	}

	public void changeQuantity( int diff )
	{
		// The whole negative diff counts as collected even when remaining is clamped: with
		// remaining 2 and diff -5, remaining becomes 0 and collected grows by 5.
		this.remaining += diff;
		if ( this.remaining < 0 ) this.remaining = 0;
		if ( diff < 0 ) this.collected += -diff;
	}

	public bool isFinished()
	{
		return this.mode == AimPart.Mode.CountDown ? this.remaining == 0 : false;
	}

	public string getIconName()
	{
		return this.aimInfo.getIconName( this.taskTag );
	}

	public int getScore()
	{
		return this.collected * this.scoreModeMultiplier;
	}

	public override void fromJSON( JSONObject obj )
	{
		this.totalOriginal = obj.getInt( "quantity" );
		this.remaining = this.totalOriginal;
		var task = obj.getString( "task" );
		var info = FeatureManager.Instance.getTaskTypeByName( task );
		this.aimInfo = info;
		this.taskType = info.taskType;

		var taskTag = obj.getString( "taskTag" );
		// The tag stays 0 when absent or unmapped, so getIconName then uses the plain type name.
		this.taskTag = 0;
		if ( taskTag != null )
		{
			if ( FeatureManager.Instance.aimTaskTagMapping.hasValue( taskTag ) )
			{
				this.taskTag = FeatureManager.Instance.aimTaskTagMapping.getValue( taskTag );
			}
		}

		this.scoreModeMultiplier = obj.getInt( "scoreMultiplier" );
		this.helperTextureId = obj.getString( "textureId" );
	}
}
