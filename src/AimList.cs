/*
 * Tracks a level's aims and their progress through display slots. fromJSON reads the parts and
 * picks one mode for all of them, and start must run next: it fills pendingAims with every part
 * and creates maxActive empty slots. assignNextPartIntoSlot moves the first pending part into a
 * slot and into activeAims, and removeFromSlot empties the slot again. In multitask mode progress
 * is a single score capped at totalScore; otherwise each part counts down on its own. clone
 * deep-copies the parts and rebuilds the three lists so they point at the copies.
 */
using System.Collections.Generic;

[System.Serializable]
public class AimList : JSONSupport
{
	/// <summary>
	/// Runtime lists built by start and not serialized; they hold references into aimParts rather
	/// than copies.
	/// </summary>
	[System.NonSerialized] public System.Collections.Generic.List<AimPart> activeAims;
	[System.NonSerialized] public System.Collections.Generic.List<AimPart> pendingAims;
	[System.NonSerialized] public System.Collections.Generic.List<AimPart> slots;

	/// <summary>
	/// Each part's index here equals its partId, set in fromJSON; createList and changeQuantity
	/// rely on that.
	/// </summary>
	public List<AimPart> aimParts;

	public bool multitask;

	public string helperTextureId;

	public int totalScore;
	public int scoreCollected;
	/// <summary>
	/// Number of slots that start creates; fromJSON forces it to 1 in multitask mode.
	/// </summary>
	public int maxActive;

	public AimList()
	{
	}

	public AimList clone()
	{
		var newObj = new AimList();

		newObj.aimParts = cloneList( this.aimParts );
		// The parts must be cloned before these lists are rebuilt, because createList looks up
		// each entry's copy by partId.
		newObj.activeAims = this.createList( newObj.aimParts, this.activeAims );
		newObj.slots = this.createList( newObj.aimParts, this.slots );
		newObj.pendingAims = this.createList( newObj.aimParts, this.pendingAims );

		newObj.multitask = this.multitask;
		newObj.helperTextureId = this.helperTextureId;
		newObj.totalScore = this.totalScore;
		newObj.maxActive = this.maxActive;
		newObj.scoreCollected = this.scoreCollected;

		return newObj;
	}

	private List<AimPart> createList( List<AimPart> all_parts, List<AimPart> original )
	{
		if ( original == null )
		{
			return null;
		}

		var newList = new List<AimPart>();
		// Null entries are kept as null so that empty slots stay at the same index in the copy.
		newList.Capacity = original.Capacity;
		foreach ( var part in original )
		{
			if ( part == null ) newList.Add( null );
			else newList.Add( all_parts[part.partId] );
		}

		return newList;
	}

	public int getAimsLeft()
	{
		// Requires start to have run, since both lists are null until then.
		return this.activeAims.Count + this.pendingAims.Count;
	}

	public AimPart getNextAimPart()
	{
		return this.activeAims.Count > 0 ? this.activeAims[0] : null;
	}

	public int getScore()
	{
		return this.scoreCollected;
	}

	public bool isFinished()
	{
		// For example, with multitask, totalScore 100 and scoreCollected 100, the list is finished
		// even if parts are still active.
		return this.multitask ? this.getScore() >= this.totalScore : (this.activeAims.Count == 0 && this.pendingAims.Count == 0);
	}

	public override void fromJSON( JSONObject obj )
	{
		this.multitask = obj.getBool( "multitask" );
		this.aimParts = JSONArray.read<AimPart>( obj.getArray( "list" ) );
		AimPart.Mode mode;
		if ( this.multitask )
		{
			this.helperTextureId = obj.getString( "textureId" );
			this.totalScore = obj.getInt( "totalScore" );
			// Multitask mode shows one slot and scores every part.
			this.maxActive = 1;
			mode = AimPart.Mode.Score;
		}
		else
		{
			this.maxActive = obj.getInt( "maxActive" );
			mode = AimPart.Mode.CountDown;
		}

		// Every part gets the list-wide mode and its own index as partId.
		for ( var i = 0; i < this.aimParts.Count; i++ )
		{
			var aim_part = this.aimParts[i];
			aim_part.mode = mode;
			aim_part.partId = i;
		}
	}


	private static System.Collections.Generic.List<AimPart> cloneList( List<AimPart> source )
	{
		if ( source == null )
		{
			return null;
		}

		var newList = new List<AimPart>();
		newList.Capacity = source.Count;
		foreach ( var part in source )
		{
			newList.Add( part.clone() );
		}

		return newList;
	}

	public AimPart createOrdersAimsInfo( int left )
	{
		var orders_aim_part = new AimPart();
		orders_aim_part.aimInfo = FeatureManager.Instance.ordersTasksAimInfo;
		orders_aim_part.remaining = left;
		orders_aim_part.totalOriginal = this.aimParts.Count;
		// For example, 5 parts with left 2 gives collected 3.
		orders_aim_part.collected = orders_aim_part.totalOriginal - orders_aim_part.remaining;
		return orders_aim_part;
	}

	public AimPart createBossAimsInfo()
	{
		var boss_aim_info = new AimPart();
		boss_aim_info.aimInfo = FeatureManager.Instance.bossTasksAimInfo;
		var score = this.getScore();
		// For example, totalScore 100 with score 40 gives remaining 60 and collected 40.
		boss_aim_info.remaining = this.totalScore - score;
		boss_aim_info.totalOriginal = this.totalScore;
		boss_aim_info.collected = score;

		return boss_aim_info;
	}

	public AimPart getGeneralAimInfo()
	{
		if ( this.multitask )
		{
			return this.createBossAimsInfo();
		}
		else if ( this.aimParts.Count > 1 )
		{
			// Passing the full count as left makes collected 0; with 3 parts this gives remaining
			// 3 and collected 0.
			return this.createOrdersAimsInfo( this.aimParts.Count );
		}
		// With a single part, the part itself is returned rather than a summary copy, so changes
		// to it affect the list.
		return this.aimParts[0];
	}

	public void changeQuantity( int part_id, int diff )
	{
		if ( this.multitask )
		{
			// part_id is ignored here. The score is clamped at totalScore: with totalScore 50,
			// collected 45 and diff 10, the result is 50.
			this.scoreCollected += diff;
			if ( this.scoreCollected > this.totalScore )
				this.scoreCollected = this.totalScore;
		}
		else
		{
			// part_id indexes aimParts, so it must be a partId.
			var aim_part = this.aimParts[part_id];
			aim_part.changeQuantity( diff );
		}
	}

	public List<int> getFinishedSlotsIds()
	{
		var result = new System.Collections.Generic.List<int>();
		for ( var i = 0; i < this.slots.Count; i++ )
		{
			var aim = this.slots[i];
			// A null entry is an empty slot and is skipped.
			if ( aim != null && aim.isFinished() )
				result.Add( i );
		}
		return result;
	}

	public List<int> getEmptySlotsIds()
	{
		var result = new System.Collections.Generic.List<int>();
		for ( var i = 0; i < this.slots.Count; i++ )
		{
			var aim = this.slots[i];
			if ( aim == null )
				result.Add( i );
		}
		return result;
	}


	public void removeFromSlot( int slot_id )
	{
		var aim = this.slots[slot_id];
		this.slots[slot_id] = null;
		// The slot is left null so assignNextPartIntoSlot can refill it; the part does not return
		// to pendingAims.
		this.activeAims.Remove( aim );
	}

	public AimPart assignNextPartIntoSlot( int slot_id )
	{
		// When nothing is pending, null is returned and the slot stays as it was.
		if ( this.pendingAims.Count != 0 )
		{
			var next_aim = this.pendingAims[0];
			this.pendingAims.RemoveAt( 0 );
			this.activeAims.Add( next_aim );
			next_aim.slotId = slot_id;
			this.slots[slot_id] = next_aim;
			return next_aim;
		}
		return null;
	}


	public void start()
	{
		this.activeAims = new System.Collections.Generic.List<AimPart>();
		// A new list copied from aimParts, so removing from pendingAims leaves aimParts intact.
		this.pendingAims = new System.Collections.Generic.List<AimPart>( this.aimParts );
		this.slots = new System.Collections.Generic.List<AimPart>();
		for ( var i = 0; i < this.maxActive; i++ )
		{
			this.slots.Add( null );
		}
	}
}
