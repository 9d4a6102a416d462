/*
 * Holds the booster the player has armed and applies it. useBooster arms a booster, except
 * Shuffle, which runs at once. applyBoosterToPointIfCan later fires the armed booster at a chosen
 * cell. It starts calculation, runs the booster callbacks, drops fruits and starts a detonation
 * pass from iteration 2. The armed flag is cleared when a point is applied, and both flags are
 * cleared when animation calculation ends.
 */
using System.Collections.Generic;

public class Core_Boosters {
  private ShuffleMatch3Core core;
  public bool hasNextBooster;
  public bool isNextBoosterMultipoint;
  public Booster nextBoosterId;
  public List<Booster> starting_boosters;
  public Core_Boosters() {
  }

  public void init(ShuffleMatch3Core core) {
    this.core = core;
  }

  /// <summary>
  /// True only while a non-Swipe booster is armed, since arming Swipe sets the multipoint flag.
  /// </summary>
  public bool shouldApplySinglePointBooster {
    get {
      return this.hasNextBooster && !this.isNextBoosterMultipoint;
    }
  }

  /// <summary>
  /// Only an armed Swipe booster allows swipes that make no match.
  /// </summary>
  public bool doesActiveBoosterAllowNotMatchingMoves {
    get {
      return this.hasNextBooster && this.nextBoosterId == Booster.Swipe;
    }
  }

  public bool doesActiveBoosterHasNoMoveSubtracting {
    get {
      return this.hasNextBooster && this.nextBoosterId == Booster.Swipe;
    }
  }

  public void setStartingBooster(List<Booster> list) {
    this.starting_boosters = list;
    if (this.starting_boosters == null) {
      this.starting_boosters = new List<Booster>();
    }
  }

  public void markActiveBoosterAsUsed() {
    this.hasNextBooster = false;
    this.isNextBoosterMultipoint = false;
  }

  /// <summary>
  /// A cell qualifies when it has a fruit, can be swiped and has a color above 0.
  /// </summary>
  private bool canApplyBooster(Cell cell) {
    return Cell.hasFruit(cell) && Cell.canSwipeCell(cell) && Cell.getCellColor(cell) > 0;
  }

  public void applyBoosterToPointIfCan(PointPtr point) {
    if (point != null) {
      Cell cell = this.core.algorithm.table.getCell(point);
      if (cell != null && this.canApplyBooster(cell)) {
        // The id is read before the flag is cleared. isNextBoosterMultipoint stays as it is until
        // markActiveBoosterAsUsed.
        Booster booster = this.nextBoosterId;
        this.hasNextBooster = false;
        this.applyBooster(point, booster);
      }
    }
  }

  public List<Point> getPointsEligibleForBooster() {
    List<Point> res = new List<Point>();
    this.core.algorithm.table.forEach(delegate (Cell cell, Point point) {
      if (this.canApplyBooster(cell)) {
        res.Add(point);
      }
    });
    return res;
  }

  /// <summary>
  /// Callbacks run in list order, and the first one returning true ends the search. If none returns
  /// true, applyBooster still runs the fall-down and the detonation.
  /// </summary>
  private void findBoosterAndApply(Point point, Booster booster) {
    List<BoosterCallback> getBoosterCallback = this.core.algorithm.getBoosterCallback;
    for (int i = 0; i < getBoosterCallback.Count; i++) {
      BoosterCallback callback = getBoosterCallback[i];
      bool res = callback(point, booster);
      if (res) {
        return;
      }
    }
  }

  /// <summary>
  /// Calculation has to be running and detonation prepared before the callbacks change the board.
  /// The fall-down then settles the board before the detonation pass looks for matches.
  /// </summary>
  private void applyBooster(Point point, Booster booster) {
    this.core.input.setClickPoint(null);
    this.core.gameRunner.startAnimationCalculation();
    this.core.detonation.prepareForDetonation(1);
    this.findBoosterAndApply(point, booster);
    this.core.fallDown.fallDown();
    this.finishBoosterUsage();
  }

  private void finishBoosterUsage() {
    // userInitiated and forceSubtractMove are true, so a move is used even if nothing detonates.
    // Starting at iteration 2 keeps the first round from being treated as a swipe.
    this.core.detonation.startDetonation(false, false, false, null, null, true, true, 2);
  }

  public void useBooster(Booster booster_id) {
    if (booster_id == Booster.Shuffle) {
      this.useShuffleBooster();
      return;
    }
    this.core.input.setClickPoint(null);
    // Swipe input stays on for the Swipe booster and is turned off for every other booster.
    if (booster_id != Booster.Swipe) {
      this.core.input.disableSwipe();
    }
    this.hasNextBooster = true;
    this.nextBoosterId = booster_id;
    this.isNextBoosterMultipoint = false;
    if (booster_id == Booster.Swipe) {
      this.isNextBoosterMultipoint = true;
    }
  }

  public void useShuffleBooster() {
    this.core.detonation.prepareForDetonation(1);
    this.core.shuffle.shuffle(true, true);
  }

  public void onAnimationCalculationEnded() {
    this.markActiveBoosterAsUsed();
  }
}
