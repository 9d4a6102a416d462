/*
 * Top game panel that shows the level id, moves and score, keeps the moves and score labels
 * current through the game status's change signals, and forwards calls to its aims and booster
 * panels. init stores the game status and level info, then draws each label and subscribes.
 * showLevelEndCoins switches the view to the coin display at the level's end.
 */
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
	public CandyLabel labelLevelId;
	public CandyLabel labelMoves;
	public ScoreAims aims;
	public Transform plus5;
	public CandyLabel labelScore;

	public UI2DSprite coinsSprite;
	public UI2DSprite coinsBackgroundSprite;

	public BoosterPanel boosterPanel;

	private GameStatus game_status;
	private LevelInfo level_info;

	public ScorePanel()
	{
	}

	public void init(GameStatus game_status, LevelInfo level_info)
	{
		// The +5 moves marker stays hidden until addAdditionalMovesLabel.
		this.plus5.gameObject.SetActive(false);
		this.game_status = game_status;
		this.level_info = level_info;
		this.initDesign();
	}

	private void initDesign()
	{
		// For example, level 12 shows "-12-".
		this.labelLevelId.text = "-" + this.level_info.levelId + "-";
		this.initMoves();
		this.initScore();
		this.initAims();
	}

	/// <summary>
	/// The signal's argument is ignored; the label always reads the current moves from the game
	/// status.
	/// </summary>
	private void updateMoves(int moves = 0)
	{
		this.labelMoves.text = this.game_status.moves.ToString();
	}

	/// <summary>
	/// Like updateMoves, this ignores its argument and reads the score from the game status.
	/// </summary>
	private void updateScore(int s = 0)
	{
		this.labelScore.text = LevelManager.formatScore(this.game_status.score);
	}

	private void initMoves()
	{
		this.updateMoves(0);
		// Drawn once before subscribing, so the label is right before the first change arrives.
		this.game_status.signalMovesChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.updateMoves));
	}

	private void initScore()
	{
		this.updateScore(0);
		this.game_status.signalScoreChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.updateScore));
	}

	public void showLevelEndCoins()
	{
		// Hides the fence dividers before the coin display is shown.
		this.aims.hideAimsDownParts();
		this.labelScore.gameObject.SetActive(true);
		this.coinsSprite.gameObject.SetActive(true);
		this.coinsBackgroundSprite.gameObject.SetActive(true);
	}

	private void initAims()
	{
		this.aims.init(this.game_status, this.level_info, this);
	}

	public void disableBoosters()
	{
		this.boosterPanel.disableBoosters();
	}

	public void enableBoosters()
	{
		this.boosterPanel.enableBoosters();
	}

	public void addAdditionalMovesLabel()
	{
		this.plus5.gameObject.SetActive(true);
	}
}
