/*
 * Drives a score progress bar with three star markers taken from a level's three star thresholds.
 * The bar's full length stands for 120% of the third threshold, and each star sits at its
 * threshold's share of that length, on a line or a half ellipse. Each score change fills the bar
 * and lights every star whose threshold is met, playing its sound once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreProgress : MonoBehaviour
{
	private GameStatus game_status;
	private int[] stars_scores;
	private bool[] activated_stars;
	private float max_score;

	public UIProgressBar score_progress;
	public AudioClip Sound_Star;
	public Sprite spriteStarActive;
	public Sprite spriteStarNotActive;
	public UIWidget starsPlace;
	public List<UI2DSprite> stars;
	public bool starsOnCircle;
	public bool rotateStars;

	public ScoreProgress()
	{
	}

	public void init(GameStatus game_status, LevelInfo level)
	{
		this.game_status = game_status;
		this.stars_scores = new int[]
		{
			level.starScore1,
			level.starScore2,
			level.starScore3
		};
		this.activated_stars = new bool[3];
		// For example, starScore3 of 1000 gives a maximum of 1200, so the third star sits at about
		// 0.83 of the bar.
		this.max_score = (float)Mathf.RoundToInt((float)level.starScore3 * 1.2f);
		this.initStars();
		this.initProgress();
	}

	private void updateScore(int s = 0)
	{
		int score = this.game_status.score;
		float scoreScale = this.getScoreScale(score);
		// Every met threshold is passed on; activateStar ignores stars already lit.
		for (int i = 0; i < 3; i++)
		{
			if (score >= this.stars_scores[i])
			{
				this.activateStar(i);
			}
		}
		this.score_progress.value = scoreScale;
	}

	private float getScoreScale(int score)
	{
		// Caps at 1 once the score exceeds max_score.
		return Mathf.Min((float)score / this.max_score, 1f);
	}

	private void initProgress()
	{
		this.updateScore(0);
		this.game_status.signalScoreChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.updateScore));
	}

	private void initStars()
	{
		for (int i = 0; i < 3; i++)
		{
			UI2DSprite star = this.stars[i];
			star.sprite2D = this.spriteStarNotActive;
			int score = this.stars_scores[i];
			float scoreScale = this.getScoreScale(score);
			Vector3 localPosition = star.transform.localPosition;
			if (this.starsOnCircle)
			{
				// The angle runs from 180 degrees at scale 0 to 0 at scale 1, so stars sweep left
				// to right over the top half of an ellipse; for example, scale 0.5 gives 90
				// degrees, with x 0 and y equal to the widget height.
				float angle = (1f - scoreScale) * 180f;
				localPosition.y = this.starsPlace.height * Mathf.Sin(angle * Mathf.Deg2Rad);
				localPosition.x = this.starsPlace.width * 0.5f * Mathf.Cos(angle * Mathf.Deg2Rad);
				if (this.rotateStars)
				{
					// Subtracting 90 leaves the star upright at the top of the arc and tilts it
					// along the curve elsewhere.
					star.transform.eulerAngles = new Vector3(0f, 0f, angle - 90f);
				}
			}
			else
			{
				localPosition.y = 0f;
				// Straight layout: x runs from 0 to the full widget width.
				localPosition.x = (float)this.starsPlace.width * scoreScale;
			}
			star.transform.localPosition = localPosition;
		}
	}

	private void activateStar(int i)
	{
		// Stars are never turned off, and this guard plays each star's sound only once.
		if (!this.activated_stars[i])
		{
			this.activated_stars[i] = true;
			SoundManager.playEffect(this.Sound_Star);
			UI2DSprite starSprite = this.stars[i];
			starSprite.sprite2D = this.spriteStarActive;
		}
	}
}
