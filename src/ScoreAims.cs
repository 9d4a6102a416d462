/*
 * Manages the aim panel. init reads the level's aim list, sizes the slot list to maxActive, hides
 * or moves the fence dividers for one or two slots, and shows either the pending-aims counter or
 * the boss GUI. showAim and hideAim then create and retire ScoreAim children per slot, and boss
 * mode uses only slot 0. The slots let position queries and score resyncs reach the live aims, and
 * boss percentages come back from the child through setBossProgress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoreAims : AimPanelProtocol
{
	/// <summary>
	/// Vertical spacing between aim slots.
	/// </summary>
	public const float SizeOfAim = 120f;

	/// <summary>
	/// Vertical offset used for the upper fence and the two-slot layout.
	/// </summary>
	public const float FenseHeight = 33f;

	private GameStatus game_status;

	private AimList tasks;

	public Transform aimPlace;
	public GameObject prefabOneAim;
	public GameObject prefabBossAim;

	public CandyLabel labelPendingTasks;
	public Transform pendingAimsCountWidget;
	public Transform bossGUI;
	public Transform bossAimsBackground;
	public CandyLabel bossPercentsLabel;
	public UIProgressBar bossProgress;
	public List<UI2DSprite> bossAims;
	public List<Transform> aimFences;

	private bool is_bossmode;
	/// <summary>
	/// Aims not yet shown; decremented each time a normal aim appears.
	/// </summary>
	private int pending_aims;
	private ScorePanel parent;
	/// <summary>
	/// One entry per active slot, null while the slot is empty.
	/// </summary>
	private List<ScoreAim> slots = new List<ScoreAim>();

	public ScoreAims()
	{
	}

	public void init(GameStatus game_status, LevelInfo level_info, ScorePanel panel)
	{
		this.game_status = game_status;
		this.tasks = game_status.tasks;
		this.parent = panel;
		this.is_bossmode = this.tasks.multitask;
		this.pending_aims = this.tasks.pendingAims.Count;
		this.labelPendingTasks.text = this.pending_aims.ToString();
		// The list only grows, so an existing longer slot list is kept.
		while (this.slots.Count < this.tasks.maxActive)
		{
			this.slots.Add(null);
		}
		// One slot hides fences 0 and 2 and keeps fence 1. Two slots hide fence 2 and move fences
		// 0 and 1. Three or more keep all fences where they are placed, so aimFences needs at
		// least three entries.
		if (this.tasks.maxActive == 1)
		{
			this.aimFences[0].gameObject.SetActive(false);
			this.aimFences[2].gameObject.SetActive(false);
		}
		else if (this.tasks.maxActive == 2)
		{
			this.aimFences[2].gameObject.SetActive(false);
			Vector2 position = new Vector2(0f, FenseHeight);
			Transform upperFence = this.aimFences[0];
			Vector3 localPosition = upperFence.localPosition;
			localPosition.x = position.x;
			localPosition.y = position.y;
			upperFence.localPosition = localPosition;
			// 33 minus one slot height of 120 gives -87, one slot below the upper fence.
			Vector2 position2 = new Vector2(0f, -87f);
			Transform lowerFence = this.aimFences[1];
			localPosition = lowerFence.localPosition;
			localPosition.x = position2.x;
			localPosition.y = position2.y;
			lowerFence.localPosition = localPosition;
		}
		if (this.is_bossmode)
		{
			this.pendingAimsCountWidget.gameObject.SetActive(false);
			for (int i = 0; i < this.bossAims.Count; i++)
			{
				UI2DSprite aimIcon = this.bossAims[i];
				// Boss icons beyond the number of aim parts are cleared.
				if (i < this.tasks.aimParts.Count)
				{
					aimIcon.sprite2D = GlobalIconStorage.Instance.aimIcons.getIcon(this.tasks.aimParts[i].getIconName());
				}
				else
				{
					aimIcon.sprite2D = null;
				}
			}
		}
		else
		{
			this.bossGUI.gameObject.SetActive(false);
		}
	}

	public void hideAimsDownParts()
	{
		this.aimFences[0].gameObject.SetActive(false);
		this.aimFences[1].gameObject.SetActive(false);
		this.aimFences[2].gameObject.SetActive(false);
	}

	private Vector2 getPosition(int id)
	{
		// One slot sits at the center. Two slots sit at y -27 and 93 (120*id - 60 + 33). Three
		// slots sit at -120, 0 and 120 for ids 0 to 2.
		int maxActive = this.tasks.maxActive;
		if (maxActive == 1)
		{
			return Vector2.zero;
		}
		if (maxActive == 2)
		{
			return new Vector2(0f, SizeOfAim * (float)id - 60f + FenseHeight);
		}
		return new Vector2(0f, SizeOfAim * (float)id - SizeOfAim);
	}

	public void setBossProgress(float percents)
	{
		// For example, 74.2 shows "75%" and sets the bar to 0.742.
		this.bossPercentsLabel.text = Mathf.Ceil(percents) + "%";
		this.bossProgress.value = percents / 100f;
	}

	public void synchonizeAimScores()
	{
		// Boss mode is skipped because its single aim tracks score, not a remaining count.
		if (!this.tasks.multitask)
		{
			foreach (ScoreAim current in this.slots)
			{
				if (current != null)
				{
					current.synchonizeAimScores();
				}
			}
		}
	}

	public override Vector3 getScorePosition()
	{
		return this.parent.labelScore.transform.position;
	}

	public override Vector3 getAimPosition(int id)
	{
		if (this.is_bossmode)
		{
			// Every id maps to slot 0 in boss mode.
			id = 0;
		}
		ScoreAim scoreAim = this.slots[id];
		if (scoreAim != null)
		{
			return scoreAim.getAimPosition();
		}
		// An empty slot falls back to the panel's own position.
		return base.transform.position;
	}

	public override void showAim(int id, AimPart task)
	{
		// Boss mode only ever fills slot 0, so higher ids are ignored.
		if (this.is_bossmode && id > 0)
		{
			return;
		}
		GameObject prefab = this.prefabOneAim;
		if (this.is_bossmode)
		{
			prefab = this.prefabBossAim;
		}
		GameObject aimObject = NGUITools.AddChild(this.aimPlace.gameObject, prefab);
		ScoreAim scoreAim = aimObject.GetComponent<ScoreAim>();
		// Stored without hiding any aim already in this slot.
		this.slots[id] = scoreAim;
		Vector2 position = this.getPosition(id);
		Transform aimTransform = aimObject.transform;
		Vector3 localPosition = aimTransform.localPosition;
		localPosition.x = position.x;
		localPosition.y = position.y;
		aimTransform.localPosition = localPosition;
		if (this.is_bossmode)
		{
			// The boss aim takes the aim list's helper texture, set before init uses it for the
			// hero sprite.
			task.helperTextureId = this.tasks.helperTextureId;
		}
		scoreAim.init(task, this.game_status, this.is_bossmode, this);
		if (!this.is_bossmode)
		{
			// Only normal aims reduce the pending counter.
			this.pending_aims--;
			this.labelPendingTasks.text = this.pending_aims.ToString();
		}
	}

	public override void hideAim(int id)
	{
		if (this.is_bossmode && id > 0)
		{
			return;
		}
		ScoreAim scoreAim = this.slots[id];
		// The slot empties at once while the aim plays its hide animation and later destroys
		// itself.
		this.slots[id] = null;
		if (scoreAim != null)
		{
			scoreAim.hide();
		}
	}
}
