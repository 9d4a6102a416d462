/*
 * Creates and detonates bomb fruits for the combination logic. placeBombInFigure turns the first
 * intersection of a matched figure into a bomb of the same colour; bombFruit later detonates it in
 * two stages tracked through fruit.delayedDetonation, each stage queuing an animation state and
 * spreading detonation over the surrounding square after an extra delay. comboProcessor recognises
 * a bomb swiped onto a bomb and starts a radius-2 blast through detonateBombBomb.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Default_Bomb {
  private const int CreateBombScore = 0;
  private const int DetonateBombScore = 1;
  /// <summary>
  /// DetonationTime is the animation duration of each stage; DetonationNearDelay is added before
  /// neighbouring cells are hit.
  /// </summary>
  private const int DetonationTime = 1000;
  private const int DetonationNearDelay = 700;

  /// <summary>
  /// Negative delayedDetonation marks a bomb whose first stage already fired: -1 finishes with
  /// radius 1, -2 with radius 2.
  /// </summary>
  private const int BombRadius1Next = -1;
  private const int BombRadius2Next = -2;

  private Algorithm algorithm;
  private ComboUtils comboUtils;


  public Default_Bomb(Algorithm algorithm, ComboUtils comboUtils) {
    this.algorithm = algorithm;
    this.comboUtils = comboUtils;
  }

  public void placeBombInFigure(FigureDetonation info) {
    Figure figure = info.figure;
    // Figures without intersections get no bomb, and only intersections[0] is tried;
    // CreateBombScore is 0, so that cell scores nothing.
    if (figure.intersections.Count > 0) {
      Point fruitPoint = figure.intersections[0];
      Cell cell = algorithm.table.getCell(fruitPoint);
      if (Cell.hasFruit(cell) && comboUtils.isColorSupportedForCombos(cell.fruit)
        && comboUtils.canPlaceFruit(fruitPoint, cell.fruit, info)) {
        info.figureCenter = fruitPoint;
        info.addPointScore(
          fruitPoint, CreateBombScore * comboUtils.getIterationCoeficient(),
          cell.fruit);
        Fruit fruit = new Fruit(algorithm.NextID, cell.fruit.color, StandartFruitType.Bomb, 0);
        comboUtils.core.solver.onFruitCreated(fruit);
        info.replaceFruitsDuringDetonation[fruitPoint] = fruit;
      }
    }
  }

  /// <summary>
  /// Adds every existing cell of the (2r+1)-square around p except p itself, all with one delay: up
  /// to 8 cells for radius 1, 24 for radius 2, fewer at the board edge.
  /// </summary>
  private void expandForBomb(Point p, Dictionary<Point, int> expansion, int delay, int radius) {
    Table table = algorithm.table;
    for (int x = p.x - radius; x <= p.x + radius; x++) {
      for (int y = p.y - radius; y <= p.y + radius; y++) {
        Point point = new Point(x, y);
        if (!p.Equals(point) && table.getCell(point) != null) {
          expansion.Add(point, delay);
        }
      }
    }
  }

  private void detonateBombAnimation(int delay, FigureDetonation info, Point point,
    int bombRadius, int textureId, int state) {
    Default_DetonateInfo detonateInfo = new Default_DetonateInfo();
    detonateInfo.bombRadius = bombRadius;
    StateChange detonate_change = StateChange.create(state, point, DetonationTime, delay, textureId,
      detonateInfo);
    info.addAnimationAction(point, detonate_change);
    Dictionary<Point, int> expansion = new Dictionary<Point, int>();
    // Neighbours start 700 after the bomb's own delay, e.g. delay 300 gives 1000.
    expandForBomb(point, expansion, delay + DetonationNearDelay, bombRadius);
    comboUtils.core.calculateDetonation.expandDetonation(expansion, info);
  }

  public FruitDetonationResult bombFruit(int delay, FigureDetonation info, Point point,
    Cell cell, bool is_neighboor) {

    // Bombs are not set off by being next to a match.
    if (is_neighboor) return null;
    Fruit fruit = cell.fruit;
    if (fruit.type == StandartFruitType.Bomb) {
      // A value above 1 is a countdown: each hit decrements it and the bomb survives.
      if (fruit.delayedDetonation > 1) {
        fruit.delayedDetonation--; return null;
      }
      int iterationCoeficient = comboUtils.getIterationCoeficient();
      int bombRadius = 1;
      int detonateState = 0;
      // A plain bomb (0) first takes the else branch: stage 1, radius 1, fruit kept, marked -1.
      // The next hit takes this branch, clears the cell, scores and runs stage 2. Score is added
      // only in stage 2.
      if (fruit.delayedDetonation == BombRadius1Next) {
        detonateState = DefaultFruitStates.DetonateBomb2;
        cell.fruit = null;
        info.addPointScore(point, DetonateBombScore * iterationCoeficient, fruit);
      } else if (fruit.delayedDetonation == BombRadius2Next) {
        detonateState = DefaultFruitStates.DetonateBomb2;
        cell.fruit = null;
        bombRadius = 2;
        info.addPointScore(point, DetonateBombScore * iterationCoeficient, fruit);
      } else {
        detonateState = DefaultFruitStates.DetonateBomb1;
        fruit.delayedDetonation = BombRadius1Next;
      }
      detonateBombAnimation(delay, info, point, bombRadius, fruit.ID, detonateState);
      comboUtils.core.aims.onAimIsCollected(delay, info, point, comboUtils.Task_AimFruits, fruit.color);
      return comboUtils.createFruitNormalResult(fruit, delay);
    }
    return null;
  }

  private void detonateBombBomb(int delay, Point center, Point other) {
    FigureDetonation info = FigureDetonation.createFromPoint(center);
    comboUtils.simpleEraseCell(delay, info, other);
    info.addFigureScore(DetonateBombScore * comboUtils.getIterationCoeficient());
    Cell cell = algorithm.table.getCell(center);
    // The cell at center must hold a fruit. Marking it -2 makes its later second stage blast with
    // radius 2 too, while the bomb at other is erased outright.
    cell.fruit.delayedDetonation = BombRadius2Next;
    detonateBombAnimation(delay, info, center, 2, cell.fruit.ID,
      DefaultFruitStates.DetonateBomb1);
    comboUtils.core.calculateDetonation.sendToAnimation(info);
  }

  /// <summary>
  /// With detonate false this only reports whether the pair is bomb on bomb; info.to is the blast
  /// center.
  /// </summary>
  public bool comboProcessor(SwipeInfo info, bool detonate) {
    int swipeFruitType = info.swipeCell.fruit.type;
    int toFruitType = info.toCell.fruit.type;
    if (swipeFruitType == StandartFruitType.Bomb && toFruitType == StandartFruitType.Bomb) {
      if (detonate) {
        detonateBombBomb(0, info.to, info.swipe);
      }
      return true;
    }
    return false;
  }
}
