/*
 * Drives the cascade after a move or booster. It runs rounds of swipe combos, figure detonations,
 * conditional fruits, delayed detonations and fall-downs until the board settles. startDetonation
 * notifies the start callbacks, runs the rounds and swipes back a swipe that matched nothing. It
 * then lets the finish callbacks ask for more rounds, finds moves, reports user actions, starts
 * animations and uses a move. currentIteration counts the outer rounds, is passed to the step
 * callbacks, and is reset to 1 by prepareForDetonation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Core_Detonation {
  private const int DetonationStartDelay_Swipe = 0;
  private const int DetonationStartDelay_Other = 50;
  public CallbackVoid hookAddBonusScore;
  private Algorithm algorithm
  {
    get; set;
  }
  private ShuffleMatch3Core core {
    get; set;
  }
  public int currentIteration;
  public Core_Detonation() {
  }

  public void init(ShuffleMatch3Core core) {
    this.algorithm = core.algorithm;
    this.core = core;
  }

  /// <summary>
  /// Starts calculation only if it is not already active, and resets the round counter to 1.
  /// </summary>
  public void prepareForDetonation(int iteration = 1) {
    if (!this.core.gameRunner.calculationActive) {
      this.core.gameRunner.startAnimationCalculation();
    }
    this.currentIteration = 1;
  }

  public void addBonusScore() {
    this.core.gameRunner.startAnimationCalculation();
    // The bonus hook runs between the start of calculation and the start of animation, so its
    // changes are animated too.
    this.hookAddBonusScore();
    this.algorithm.startAnimation();
  }

  private bool isConditionalCell(Cell cell) {
    return Cell.hasFruit(cell) && cell.fruit.isConditionalFruit;
  }

  private List<Point> getDelayedDetonationPoints() {
    List<Point> list = new List<Point>();
    this.algorithm.table.forEach(delegate (Cell cell, Point point) {
      if (Cell.isDelayedDetonation(cell)) {
        list.Add(point);
      }
    });
    return list;
  }

  private bool detonateDelayedPoints(List<Point> list) {
    if (list == null || list.Count == 0) {
      return false;
    }
    this.core.calculateDetonation.detonateDelayedPoints(list, 0);
    return true;
  }

  private bool detonateConditionalFruits() {
    bool detonated = false;
    if (this.algorithm.calculatorConditionalFruit.Count != 0) {
      this.algorithm.table.forEach(delegate (Cell cell, Point point) {
        if (this.isConditionalCell(cell)) {
          bool res = this.core.calculateDetonation.detonateConditionalPoint(0, point, cell, false, 50);
          detonated = (detonated || res);
        }
      });
    }
    return detonated;
  }

  /// <summary>
  /// The inner loop repeats while a fall-down moved fruits. The outer loop repeats while
  /// delayed-detonation cells remain, and those cells go off at the start of the next inner pass.
  /// Only the first detonate call sees from_swipe. Step callbacks fire at most once per call. The
  /// result says whether anything detonated or a step callback asked to wait.
  /// </summary>
  private bool detonateAndFallDown(bool from_swipe) {
    List<Point> delayedPoints = null;
    bool has_animations = false;
    bool cond_cells = false;
    bool step_notified = false;
    bool some_detonated = false;
    int moved = 0;
    do {
      do {
        some_detonated = false;

        // detonate delayed fruits stored by the previous pass
        bool delayed = this.detonateDelayedPoints(delayedPoints);
        if (delayed) {
          this.core.fallDown.fallDown();
        }

        bool matching = this.detonate(from_swipe);
        from_swipe = false;
        some_detonated = (some_detonated || matching || delayed);

        // detonate conditional fruits
        cond_cells = this.detonateConditionalFruits();
        some_detonated = (some_detonated || cond_cells);

        // if some points were detonated, make callbacks once
        if (!step_notified && some_detonated) {
          step_notified = true;
          bool step_wants_animations = this.notifyDetonationStep(this.currentIteration);
          // A step callback that wants to wait for animations counts as a detonation, which keeps
          // the caller looping.
          some_detonated = some_detonated || step_wants_animations;
        }
        moved = this.core.fallDown.fallDown();

        // store delayed fruits
        delayedPoints = this.getDelayedDetonationPoints();
        has_animations = (has_animations || some_detonated);
      } while (moved > 0);
    } while (delayedPoints != null && delayedPoints.Count != 0);
    return has_animations;
  }

  public void detonateAndFallDownMatching() {
    // Rounds repeat until one detonates nothing.
    while (detonateAndFallDown(false)) {
    }
  }

  private bool detonateEverything(int start_iteration = 1) {
    bool detonated_any = false;
    // Starting from iteration 1 expects prepareForDetonation to have reset the counter. If it did
    // not, the error is logged and the counter is reset here.
    if (start_iteration == 1 && this.currentIteration != 1) {
      Debug.LogError("prepareDetonation not called");
      this.currentIteration = 1;
    }
    // Only the first round passes from_swipe true, which gives a start delay of 0 instead of 50.
    while (detonateAndFallDown(this.currentIteration == 1)) {
      detonated_any = true;
      this.currentIteration++;
    }
    return detonated_any;
  }

  private void notifyDetonationStart(bool user_initiated) {
    foreach (DetonationStartCallback callback in this.algorithm.callbacksDetonationStart) {
      callback(user_initiated);
    }
  }

  private bool notifyDetonationStep(int iteration) {
    bool wait_for_animations = false;
    foreach (DetonationStepCallback callback in this.algorithm.callbacksDetonationStep) {
      bool res = callback(iteration);
      wait_for_animations = (wait_for_animations || res);
    }
    return wait_for_animations;
  }

  private bool notifyDetonationFinished(bool has_something_detonated) {
    bool wait_for_animations = false;
    foreach (DetonationFinishedCallback callback in this.algorithm.callbacksDetonationFinish) {
      bool res = callback(has_something_detonated);
      wait_for_animations = (wait_for_animations || res);
    }
    return wait_for_animations;
  }

  public bool startDetonation(bool allowNotMatchingMoves = false, bool noMoveSubtracting = false, bool noAnimationAutoStart = false, PointPtr swipeFrom = null, PointPtr swipeTo = null, bool userInitiated = false, bool forceSubtractMove = false, int startFromIteration = 0) {
    // 0 means start at 1 and keep currentIteration. Any other value overwrites the counter, and
    // then the check in detonateEverything does not apply.
    if (startFromIteration == 0) {
      startFromIteration = 1;
    } else {
      this.currentIteration = startFromIteration;
    }
    this.notifyDetonationStart(userInitiated);
    bool has_detonated_something = this.detonateEverything(startFromIteration);
    // The swipe is undone only if nothing detonated, both swipe ends were given and non-matching
    // moves are not allowed.
    if (!has_detonated_something && swipeFrom != null && swipeTo != null && !allowNotMatchingMoves) {
      this.core.swipe.swipeBack(swipeFrom, swipeTo);
    }
    // Any finish callback returning true triggers more rounds, and these no longer increase
    // currentIteration.
    bool detonate_more = this.notifyDetonationFinished(has_detonated_something);
    if (detonate_more) {
      while (detonateAndFallDown(false)) {
      }
    }
    // find possible moves
    this.core.findMoves.findPossibleMoves();

    // if user action, tell gamestate about it. must happen before animations!
    if (userInitiated) {
      this.core.gameRunner.onUserAction();
    }

    // start animations
    if (!noAnimationAutoStart) {
      this.algorithm.startAnimation();
    }

    // if detonated and should not be ignored ...
    if (has_detonated_something || forceSubtractMove) {
      // ... subtract move
      if (!noMoveSubtracting) {
        this.core.gameRunner.useMove();
      }
    }
    // The result is always true.
    return true;
  }

  /// <summary>
  /// Both cells must be swipeable. Processors get false as their second argument, while
  /// detonateSwipeCombo passes true. The first processor returning true decides the answer.
  /// </summary>
  public bool isMatchingCombo(Point a, Point b) {
    Cell aCell = this.core.algorithm.table.getCell(a);
    Cell bCell = this.core.algorithm.table.getCell(b);
    if (!Cell.canSwipeCell(aCell) || !Cell.canSwipeCell(bCell)) {
      return false;
    }
    SwipeInfo sinfo = new SwipeInfo();
    sinfo.swipe = a;
    sinfo.to = b;
    sinfo.swipeCell = aCell;
    sinfo.toCell = bCell;
    foreach (SwipeComboProcessor item in this.algorithm.swipeComboProcessors) {
      if (item(sinfo, false)) {
        return true;
      }
    }
    return false;
  }

  private bool detonateSwipeCombo() {
    bool detonated = false;
    SwipeInfo info = this.core.swipe.getLastSwipeInfo();
    if (info != null) {
      foreach (SwipeComboProcessor processor in this.algorithm.swipeComboProcessors) {
        if (processor(info, true)) {
          detonated = true;
          break;
        }
      }
    }
    return detonated;
  }

  private bool findAndDetonateFigures(bool from_swipe) {
    List<Figure> figures = this.core.findFigures.findFigures();
    int start_delay = 0;
    if (from_swipe) {
      start_delay = DetonationStartDelay_Swipe;
    } else {
      start_delay = DetonationStartDelay_Other;
    }
    this.core.calculateDetonation.detonateMultipleFiguresAndAnimate(figures, 0, start_delay);
    return figures.Count > 0;
  }

  private bool detonate(bool from_swipe) {
    bool detonated = this.detonateSwipeCombo();
    // Figures are searched even when a swipe combo already fired.
    bool figures_detonated = this.findAndDetonateFigures(from_swipe);
    detonated = (detonated || figures_detonated);
    // The last swipe info is cleared after each call, so a swipe combo is tried at most once per
    // swipe.
    this.core.swipe.clearLastSwipeInfo();
    return detonated;
  }
}
