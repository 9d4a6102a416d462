/*
 * Works out what a figure's detonation does to each cell and turns the results into animation
 * tasks. detonateFigureAndAnimate builds a FigureDetonation, runs the special-fruit creators on
 * it, then processes each figure point. At each point it removes a top layer, or failing that a
 * fruit, or failing that a bottom layer. sendToAnimation spreads the blast to queued neighbours,
 * adds score popups and hands all tasks to the task planner. The calculators come from algorithm
 * lists and are tried in order. The FigureDetonation keeps the processed points and neighbour
 * delays, so a point is not hit twice for one figure.
 */
using System;
using System.Collections.Generic;

public class Core_CalculateDetonation {

  public const int ScoreDuration = 1300;
  public const int ScoreDelay = 40;
  private Algorithm algorithm;
  public bool allowScore;

  public Core_CalculateDetonation() {
  }

  public void init(ShuffleMatch3Core core) {
    this.algorithm = core.algorithm;
  }

  /// <summary>
  /// A point already hit as a neighbour is skipped. The loop stops at a non-null result that
  /// forbids propagation; otherwise res ends as the last calculator's result, which can be null. A
  /// non-null result marks the point and also processes a conditional fruit there.
  /// </summary>
  private LayerDetonationResult detonateLayers(List<LayerDetonationCalculator> list, int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    if (info.processedNeigboors.Contains(point)) {
      return null;
    }
    LayerDetonationResult res = null;
    foreach (LayerDetonationCalculator function in list) {
      res = function(delay, info, point, cell, is_neighboor);
      if (res != null && !res.allowPropagation) {
        break;
      }
    }
    if (res != null) {
      info.processedNeigboors.Add(point);
      this.processConditionalFruits(delay, info, point, cell, is_neighboor);
    }
    return res;
  }

  private FruitDetonationResult processConditionalFruits(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    // With no conditional-fruit calculators there is nothing to check.
    if (this.algorithm.calculatorConditionalFruit.Count == 0) {
      return null;
    }
    if (Cell.hasFruit(cell) && cell.fruit.isConditionalFruit) {
      return this.removeOneConditionalFruit(delay, info, point, cell, is_neighboor);
    }
    return null;
  }

  private LayerDetonationResult removeOneTopLayer(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    return this.detonateLayers(this.algorithm.calculatorTopLayers, delay, info, point, cell, is_neighboor);
  }

  private LayerDetonationResult removeOneBottomLayer(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    return this.detonateLayers(this.algorithm.calculatorBottomLayers, delay, info, point, cell, is_neighboor);
  }

  /// <summary>
  /// The first non-null result wins. Only neighbour hits go into processedNeigboors; figure points
  /// are tracked by markProcessed instead.
  /// </summary>
  private FruitDetonationResult removeFruitByFunctions(List<FruitDetonationCalculator> list, int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    FruitDetonationResult res = null;
    foreach (FruitDetonationCalculator function in list) {
      res = function(delay, info, point, cell, is_neighboor);
      if (res != null) {
        break;
      }
    }
    if (res != null && is_neighboor) {
      info.processedNeigboors.Add(point);
    }
    return res;
  }

  private FruitDetonationResult removeOneFruit(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    return this.removeFruitByFunctions(this.algorithm.calculatorFruit, delay, info, point, cell, is_neighboor);
  }

  private FruitDetonationResult removeOneConditionalFruit(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) {
    FruitDetonationResult res = this.removeFruitByFunctions(this.algorithm.calculatorConditionalFruit, delay, info, point, cell, is_neighboor);
    if (res != null) {
      return res;
    }
    return null;
  }

  private void findNearbyPoints(int delay, FigureDetonation info, Point point, Cell cell) {
    // Every neighbour of the point gets the single delay that the fruit result asked for.
    info.setNearbyDelay(this.algorithm.table.getCellNeighboursPoints(point), delay);
  }

  /// <summary>
  /// Calculators receive info and may add new entries to nearbyDelay. So the loop works on a
  /// snapshot and repeats until a pass leaves the count unchanged; points already handled return
  /// early.
  /// </summary>
  private void processNeighboors(FigureDetonation info) {
    Dictionary<Point, int> nearbyCopy = null;
    do {
      nearbyCopy = new Dictionary<Point, int>(info.nearbyDelay);
      foreach (KeyValuePair<Point, int> pair in nearbyCopy) {
        Point point = pair.Key;
        int delay = pair.Value;
        this.processNeighboorPoint(info, point, delay);
      }
    } while (nearbyCopy.Count != info.nearbyDelay.Count);
  }

  public void sendToAnimation(FigureDetonation info, int pause_before_start = 0) {
    this.processNeighboors(info);
    this.assignScoreTasks(info, this.allowScore);
    List<StateChange> allAnimationTasks = info.getAllAnimationTasks();
    // The planner picks the start time from all of the figure's tasks and the requested pause.
    int start = this.algorithm.taskPlanner.getMinStartDelay(allAnimationTasks, pause_before_start);
    this.algorithm.taskPlanner.addTasksWithDelayAsLastTimeframe(start, allAnimationTasks);
  }

  /// <summary>
  /// The figure score is added at the figure center. A score popup starts 40 ms after the first
  /// animation at its point; points with no animation get no popup and no addScoreSolver.
  /// </summary>
  private void assignScoreTasks(FigureDetonation info, bool allow_score) {
    if (!allow_score) {
      return;
    }
    if (info.figureScore != 0) {
      info.addPointScore(info.figureCenter, info.figureScore, info.figureCenterFruit);
    }
    foreach (KeyValuePair<Point, ScorePoint> pair in info.scores) {
      ScorePoint score = pair.Value;
      Point point = pair.Key;
      if (score.score != 0) {
        if (info.animationActions.ContainsKey(point)) {
          List<StateChange> lst = info.animationActions[point];
          if (lst.Count > 0) {
            StateChange change = lst[0];
            int start = change.startTime + ScoreDelay;
            StateChange st = StateChange.create(CoreStates.ShowScore, point, ScoreDuration, start, 0, score, false);
            info.addAnimationAction(point, st);
            this.algorithm.animation.addScoreSolver(score.score);
          }
        }
      }
    }
  }

  /// <summary>
  /// Unlike figure points, neighbours are not marked processed here. A fruit hit on a neighbour
  /// also queues no further neighbours and removes no bottom layer.
  /// </summary>
  private void processNeighboorPoint(FigureDetonation info, Point p, int delay) {
    if (info.processedNeigboors.Contains(p)) {
      return;
    }
    if (info.isProcessed(p)) {
      return;
    }
    Cell neighboor = this.algorithm.table.getCell(p);
    if (!Cell.canDetonateCell(neighboor)) {
    } else if (neighboor.hasTopLayers) {
      this.removeOneTopLayer(delay, info, p, neighboor, true);
    } else if (Cell.hasFruit(neighboor)) {
      this.removeOneFruit(delay, info, p, neighboor, true);
    } else if (neighboor.hasBottomLayers) {
      this.removeOneBottomLayer(delay, info, p, neighboor, true);
    }
  }

  public void processFigurePoint(FigureDetonation info, Point p, int delay, int lock_id = 0) {
    if (info.isProcessed(p)) {
      return;
    }
    // Locking is checked with the caller's lock_id. expandDetonation passes the id it got when
    // locking its points.
    if (info.isPointLocked(p, lock_id)) {
      return;
    }
    info.markProcessed(p);
    Cell cell = this.algorithm.table.getCell(p);
    if (!Cell.canDetonateCell(cell)) {
    } else if (cell.hasTopLayers) {
      this.removeOneTopLayer(delay, info, p, cell, false);
    } else if (Cell.hasFruit(cell)) {
      // A fruit result may also remove the bottom layer under it and queue the cell's neighbours
      // with its own delay.
      FruitDetonationResult fruitres = this.removeOneFruit(delay, info, p, cell, false);
      if (fruitres != null) {
        if (fruitres.removeBottomLayer) {
          this.removeOneBottomLayer(delay, info, p, cell, false);
        }
        if (fruitres.propagateToNeighboors) {
          this.findNearbyPoints(fruitres.propagateToNeighboorsDelay, info, p, cell);
        }
      }
    } else if (cell.hasBottomLayers) {
      this.removeOneBottomLayer(delay, info, p, cell, false);
    }
  }

  public void detonateFigureAndAnimate(Figure figure, int delay, int pause_before_start = 0) {
    FigureDetonation info = new FigureDetonation(figure);
    Cell cell = this.algorithm.table.getCell(info.figureCenter);
    if (Cell.hasFruit(cell)) {
      info.figureCenterFruit = cell.fruit;
    }
    foreach (PlaceSpecialFruitsInFigure creator in this.algorithm.specialFruitsCreators) {
      creator(info);
    }
    foreach (Point point in info.figurePoints) {
      this.processFigurePoint(info, point, delay);
    }
    this.sendToAnimation(info, pause_before_start);
  }

  public void detonateMultipleFiguresAndAnimate(List<Figure> figures, int delay, int pause_before_start = 0) {
    // Sorted by ascending minimum row, so a figure with min Y 2 detonates before one with min Y 5.
    figures.Sort((x, y) => x.getMinY() - y.getMinY());
    foreach (Figure figure in figures) {
      this.detonateFigureAndAnimate(figure, delay, pause_before_start);
    }
  }

  /// <summary>
  /// No FigureDetonation is passed in. Only a result that carries its own info gets animated, but
  /// any non-null result counts as a detonation.
  /// </summary>
  public bool detonateConditionalPoint(int delay, Point point, Cell cell, bool is_neighboor, int pause_before_start = 0) {
    FruitDetonationResult res = this.processConditionalFruits(delay, null, point, cell, is_neighboor);
    if (res != null) {
      if (res.info != null) {
        this.sendToAnimation(res.info, pause_before_start);
      }
      return true;
    }
    return false;
  }

  public void detonateDelayedPoints(List<Point> list, int delay) {
    foreach (Point point in list) {
      this.detonateFigureAndAnimate(Figure.createFromPoint(point), delay);
    }
  }

  public void expandDetonation(Dictionary<Point, int> expansion, FigureDetonation info) {
    // The expansion points are locked first, then each is processed with its own delay under that
    // lock id.
    int lock_id = info.lockExpansionPoints(expansion.Keys);
    foreach (KeyValuePair<Point, int> pair in expansion) {
      this.processFigurePoint(info, pair.Key, pair.Value, lock_id);
    }
  }
}
