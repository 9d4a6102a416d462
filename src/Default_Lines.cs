/*
 * Creates and detonates striped line fruits. placeLineInFigure swaps a fruit of a single four-cell
 * match for a line fruit; lineFruit later clears it, and createLineEffect queues a DetonateLine
 * animation while spreading detonation along one or both axes, 80 apart per step. comboProcessor
 * recognises a line swiped with a line or a bomb and fires a cross, or a cross plus four extra
 * lines; applyLineBooster fires a cross at any point.
 */
using System.Collections.Generic;
using UnityEngine;

public class Default_Lines {
  private const int CreateLineScore = 0;
  private const int DetonateLineScore = 1;
  private const int LinePropagationTime = 80;
  private const int DetonationTime = 180;

  private Algorithm algorithm;
  private ComboUtils comboUtils;


  public Default_Lines(Algorithm algorithm, ComboUtils comboUtils) {
    this.algorithm = algorithm;
    this.comboUtils = comboUtils;
  }

  public void placeLineInFigure(FigureDetonation info) {
    Figure figure = info.figure;
    // Only a figure made of exactly one line of four cells yields a line fruit; the cell comes
    // from findEmptySpaceForSpecialFruit using the last swipe.
    if (figure.lines.Count == 1) {
      Line line = figure.lines[0];
      if (line.size() == 4) {
        if (!comboUtils.isColorSupportedForCombos(info.figureCenterFruit))
          return;

        SwipeInfo swipe = comboUtils.core.swipe.getLastSwipeInfo();
        PointPtr fruitPtr = comboUtils.findEmptySpaceForSpecialFruit(line, swipe, info);
        if (fruitPtr != null) {
          Fruit fruit = algorithm.table.getCell(fruitPtr).fruit;
          int lineDirection = StandartFruitLineDirection.Vertical;
          // A line whose ends share x gets Horizontal, any other Vertical. CreateLineScore is 0,
          // so the chosen cell scores nothing.
          if (line.begin.x == line.end.x) {
            lineDirection = StandartFruitLineDirection.Horizontal;
          }

          info.figureCenter = fruitPtr;
          info.addPointScore(fruitPtr, CreateLineScore * comboUtils.getIterationCoeficient(),
            fruit);

          Fruit replacementFruit = new Fruit(algorithm.NextID, fruit.color,
            StandartFruitType.Line, lineDirection);
          comboUtils.core.solver.onFruitCreated(replacementFruit);
          info.replaceFruitsDuringDetonation[fruitPtr] = replacementFruit;
        }
      }
    }
  }

  private void propagateLine(Point.Modifier mode, int delay, Point point, FigureDetonation info,
    Dictionary<Point, int> expansion) {
    Table table = algorithm.table;
    // size.x of the mapped table size bounds the steps. Each step j marks the cells j away on both
    // sides at delay + j * 80, e.g. j = 3 at delay 0 gives 240; off-board cells are skipped.
    Point size = mode(new Point(table.width, table.height));
    Point start = point;
    for (int i = size.x, j = 1; j < i; j++) {
      Point p = mode(new Point(j, 0));
      Point a = new Point(start.x - p.x, start.y - p.y);
      Point b = new Point(start.x + p.x, start.y + p.y);
      // The indexer overwrites, so a cell reached twice keeps the last delay written.
      if (table.getCell(a) != null)
        expansion[a] = delay + j * LinePropagationTime;
      if (table.getCell(b) != null)
        expansion[b] = delay + j * LinePropagationTime;
    }
  }

  private void createLineEffect(int delay, FigureDetonation info, Point point, int lineDirection,
    int textureId) {
    Default_DetonateInfo detonateInfo = new Default_DetonateInfo();
    detonateInfo.showLineDirection = true;
    detonateInfo.lineDirection = lineDirection;
    StateChange detonate_change = StateChange.create(DefaultFruitStates.DetonateLine, point,
      DetonationTime, delay, textureId, detonateInfo);
    info.addAnimationAction(point, detonate_change);
    Dictionary<Point, int> expansion = new Dictionary<Point, int>();

    if (lineDirection == StandartFruitLineDirection.Horizontal ||
      lineDirection == StandartFruitLineDirection.Both) {
      propagateLine(Point.Horizontal, delay, point, info, expansion);
    }
    if (lineDirection == StandartFruitLineDirection.Vertical ||
      lineDirection == StandartFruitLineDirection.Both) {
      propagateLine(Point.Vertical, delay, point, info, expansion);
    }
    // Horizontal and Vertical fill one shared map, so Both sends a single cross to
    // expandDetonation.
    comboUtils.core.calculateDetonation.expandDetonation(expansion, info);
  }

  public FruitDetonationResult lineFruit(int delay, FigureDetonation info, Point point,
    Cell cell, bool is_neighboor) {

    // Lines ignore neighbour hits; above 1, delayedDetonation only counts down and the fruit
    // survives.
    if (is_neighboor) {
      return null;
    }
    Fruit fruit = cell.fruit;
    if (fruit.type == StandartFruitType.Line) {
      if (fruit.delayedDetonation > 1) {
        fruit.delayedDetonation--; return null;
      }
      // Unlike a bomb, a line detonates in one stage: the cell is cleared and scored at once.
      cell.fruit = null;
      int iterationCoeficient = comboUtils.getIterationCoeficient();
      info.addPointScore(point, DetonateLineScore * iterationCoeficient, fruit);
      createLineEffect(delay, info, point, fruit.lineDirection, fruit.ID);
      comboUtils.core.aims.onAimIsCollected(delay, info, point, comboUtils.Task_AimFruits, fruit.color);
      return comboUtils.createFruitNormalResult(fruit, delay);
    }
    return null;
  }

  private void detonateLineLine(int delay, Point center, Point other) {
    FigureDetonation info = FigureDetonation.createFromPoint(center);
    // Both swapped cells are erased and a cross fires from info.to with texture id 0, so the
    // animation shows stripes without popping another sprite.
    comboUtils.simpleEraseCell(delay, info, center);
    comboUtils.simpleEraseCell(delay, info, other);
    info.addFigureScore(DetonateLineScore * comboUtils.getIterationCoeficient());
    addLineSplashIfCan(delay, info, center, StandartFruitLineDirection.Both);
    comboUtils.core.calculateDetonation.sendToAnimation(info);
  }

  private void addLineSplashIfCan(int delay, FigureDetonation info, Point center,
    int lineDirection) {
    // Off-board points are skipped; texture id 0 tells detonateLine there is no fruit sprite to
    // pop.
    if (algorithm.table.getCell(center) != null) {
      createLineEffect(delay, info, center, lineDirection, 0);
    }
  }

  private void detonateLineBomb(int delay, Point center, Point other) {
    FigureDetonation info = FigureDetonation.createFromPoint(center);
    comboUtils.simpleEraseCell(delay, info, center);
    comboUtils.simpleEraseCell(delay, info, other);
    info.addFigureScore(DetonateLineScore * comboUtils.getIterationCoeficient());

    int swipeX = center.x;
    int swipeY = center.y;
    // A cross at the center, then 80 later extra lines from the four neighbours: those offset in x
    // fire Vertical, those offset in y fire Horizontal.
    addLineSplashIfCan(delay, info, center, StandartFruitLineDirection.Both);
    addLineSplashIfCan(delay + LinePropagationTime, info, new Point(swipeX -1, swipeY),
      StandartFruitLineDirection.Vertical);
    addLineSplashIfCan(delay + LinePropagationTime, info, new Point(swipeX + 1, swipeY),
      StandartFruitLineDirection.Vertical);
    addLineSplashIfCan(delay + LinePropagationTime, info, new Point(swipeX, swipeY - 1),
      StandartFruitLineDirection.Horizontal);
    addLineSplashIfCan(delay + LinePropagationTime, info, new Point(swipeX, swipeY + 1),
      StandartFruitLineDirection.Horizontal);
    comboUtils.core.calculateDetonation.sendToAnimation(info);
  }

  public void applyLineBooster(Point p) {
    FigureDetonation info = FigureDetonation.createFromPoint(p);
    // The booster cell is detonated as a figure point at delay 0 before the cross spreads from it.
    comboUtils.core.calculateDetonation.processFigurePoint(info, p, 0, 0);
    addLineSplashIfCan(0, info, p, StandartFruitLineDirection.Both);
    comboUtils.core.calculateDetonation.sendToAnimation(info);
  }

  public bool comboProcessor(SwipeInfo info, bool detonate) {
    int swipeFruitType = info.swipeCell.fruit.type;
    int toFruitType = info.toCell.fruit.type;
    // When either fruit is a line the other decides: line gives detonateLineLine, bomb gives
    // detonateLineBomb, anything else is no combo. info.to is the center, and with detonate false
    // nothing fires.
    if (swipeFruitType == StandartFruitType.Line || toFruitType == StandartFruitType.Line) {
      Fruit fruit = null;
      if (swipeFruitType == StandartFruitType.Line) {
        fruit = info.toCell.fruit;
      } else {
        fruit = info.swipeCell.fruit;
      }
      if (fruit.type == StandartFruitType.Line) {
        if (detonate) {
          detonateLineLine(0, info.to, info.swipe);
        }
        return true;
      } else if (fruit.type == StandartFruitType.Bomb) {
        if (detonate) {
          detonateLineBomb(0, info.to, info.swipe);
        }
        return true;
      }
    }
    return false;
  }
}
