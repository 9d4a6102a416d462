/*
 * Displays one aim slot. It shows either a single task's remaining count and icon, or, in boss
 * mode, a shared score progress reported to the parent ScoreAims. After init subscribes to the
 * game status task signal, each change either adjusts the remaining count or adds to the collected
 * boss score. Animator states show arrival, hit, done and hide. Once hiding has started, no other
 * animation is played, and onHideFinished destroys the object.
 */
using UnityEngine;

public class ScoreAim : MonoBehaviour
{
	public CandyLabel labelQuantity;
	public UI2DSprite heroSprite;
	public UI2DSprite taskIconSprite;
	public AudioClip soundAimDone;
	public AudioClip soundAimAppear;
	public Animator animator;

	private AimPart task;
	private GameStatus gameStatus;
	private ScoreAims parent;
	/// <summary>
	/// Count shown in labelQuantity; synchonizeAimScores compares it with the task's own remaining
	/// count.
	/// </summary>
	private int remaining;
	/// <summary>
	/// Boss mode only: the level's total score, taken at init; the divisor of the progress
	/// percentage.
	/// </summary>
	private int multitask_total_score;
	/// <summary>
	/// Boss mode only: the running sum of every diff received.
	/// </summary>
	private int multitask_collected_score;
	private bool marked_as_done;
	/// <summary>
	/// Set once the hide animation begins; from then on, done, arrive and hit animations are
	/// skipped so the hide is not interrupted.
	/// </summary>
	private bool hide_started;
	private bool is_bossmode;

	/// <summary>
	/// Hash of the hit state, compared with the current state so a hit does not restart while it is
	/// already playing.
	/// </summary>
	private static int AimPart_Hit = Animator.StringToHash("AimPart_Hit");

	private void setRemaining(int count)
	{
		// Negative counts clamp to zero.
		if (count < 0)
		{
			count = 0;
		}
		// The done state changes only when the count crosses zero, so each animation and sound
		// plays once per crossing; for example, 1 to 0 marks done, and a later rise to 2 plays the
		// arrive animation.
		if (count == 0 && !this.marked_as_done)
		{
			this.marked_as_done = true;
			this.markAsDone();
		}
		else if (count > 0 && this.marked_as_done)
		{
			this.marked_as_done = false;
			this.unmarkAsDone();
		}
		// The label is rewritten only when the value actually changes.
		if (count != this.remaining)
		{
			this.remaining = count;
			this.labelQuantity.text = this.remaining.ToString();
		}
	}

	public Vector3 getAimPosition()
	{
		// Boss mode targets the object itself rather than the task icon.
		if (this.is_bossmode)
		{
			return base.transform.position;
		}
		return this.taskIconSprite.transform.position;
	}

	private void markAsDone()
	{
		if (!this.hide_started)
		{
			this.animator.Play("AimPart_Done");
			SoundManager.playEffectOnce(this.soundAimDone, 200);
		}
	}

	private void unmarkAsDone()
	{
		if (!this.hide_started)
		{
			this.animator.Play("AimPart_Arrive");
		}
	}

	private void hitAnimation()
	{
		if (!this.hide_started && this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash != ScoreAim.AimPart_Hit)
		{
			this.animator.Play(ScoreAim.AimPart_Hit);
		}
	}

	public void hide()
	{
		if (!this.hide_started)
		{
			this.hide_started = true;
			this.animator.Play("AimPart_Hide");
			SoundManager.playEffectOnce(this.soundAimAppear, 100);
		}
	}

	private void updateProgressBar()
	{
		// Percent collected, capped at 100; the parent receives what remains. For example, a total
		// of 1000 and 250 collected gives 25, so the parent shows 75.
		float collectedPercent = 100f * (float)this.multitask_collected_score / (float)this.multitask_total_score;
		if (collectedPercent > 100f)
		{
			collectedPercent = 100f;
		}
		this.parent.setBossProgress(100f - collectedPercent);
	}

	private void onTaskChanged(int part_id, int diff)
	{
		// Boss mode ignores part_id: every change counts toward the shared score.
		if (this.is_bossmode)
		{
			this.multitask_collected_score += diff;
			this.updateProgressBar();
			this.hitAnimation();
		}
		else if (part_id == this.task.partId)
		{
			// For example, remaining 5 and diff -2 give 3.
			this.setRemaining(this.remaining + diff);
		}
	}

	private void onStart()
	{
		this.gameStatus.signalTaskChanged.AddListener(new UnityEngine.Events.UnityAction<int, int>(this.onTaskChanged));
	}

	private void OnDisable()
	{
		// The listener is added only in init (through onStart), not in OnEnable, so re-enabling
		// does not resubscribe.
		this.gameStatus.signalTaskChanged.RemoveListener(new UnityEngine.Events.UnityAction<int, int>(this.onTaskChanged));
	}

	public void synchonizeAimScores()
	{
		// Corrects the count only when it has drifted from the task's value, and logs both
		// numbers.
		if (this.remaining != this.task.remaining)
		{
			Debug.LogWarning(string.Concat(new object[]
			{
				"Sync aims rem=",
				this.remaining,
				" real=",
				this.task.remaining
			}));
			this.setRemaining(this.task.remaining);
		}
	}

	public void init(AimPart task, GameStatus game_status, bool is_bossmode, ScoreAims parent)
	{
		// Assigned first because the boss-mode progress update below reports through parent.
		this.parent = parent;
		this.is_bossmode = is_bossmode;
		if (is_bossmode)
		{
			// The total must be set before updateProgressBar, which divides by it.
			this.multitask_total_score = game_status.tasks.totalScore;
			this.updateProgressBar();
		}
		this.task = task;
		this.gameStatus = game_status;
		this.onStart();
		this.heroSprite.sprite2D = GlobalIconStorage.Instance.heroIcons.getIcon(task.helperTextureId);
		if (!this.is_bossmode)
		{
			this.setRemaining(task.remaining);
			this.taskIconSprite.sprite2D = GlobalIconStorage.Instance.aimIcons.getIcon(task.getIconName());
		}
		// Gives the animator's AimPartDestroyOnEnd behaviour a reference back to this aim.
		this.animator.GetBehaviour<AimPartDestroyOnEnd>().parent = this;
	}

	public void onHideFinished()
	{
		NGUITools.Destroy(base.gameObject);
	}
}
