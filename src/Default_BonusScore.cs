/*
 * Runs the end-of-level bonus: addBonusScore enables scoring, adds a flat 50, detonates the
 * special fruits already on the board, converts up to one normal fruit per remaining move into a
 * random line or bomb fruit, then detonates those too. Specials are set off one at a time, each
 * followed by detonateAndFallDownMatching, and the spawn gains colours as the loop runs long.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Default_BonusScore {
  private const int AddBonusFruitInterval = 150;
  private const int ReplacementTime = 350;
  private const int BonusFruitScore = 1;

  private Algorithm algorithm;
  private ComboUtils comboUtils;


  public Default_BonusScore(Algorithm algorithm, ComboUtils comboUtils) {
    this.algorithm = algorithm;
    this.comboUtils = comboUtils;
  }

  private int detonateIteration;
  /// <summary>
  /// Indexed by the current colour count: once the iteration counter reaches the entry, one colour
  /// is added per pass, e.g. with 4 colours from iteration 15 on.
  /// </summary>
  private static List<int> addColorsOnIteration = new List<int>() {
    0, 0, 0, 5, 15, 30, 50, 100
  };

  /// <summary>
  /// Templates only: type and lineDirection are copied into a fresh fruit with a new id and the
  /// replaced fruit's colour.
  /// </summary>
  private static Fruit[] replacements = new Fruit[] {
    new Fruit(0, 0, StandartFruitType.Line, StandartFruitLineDirection.Horizontal),
    new Fruit(0, 0, StandartFruitType.Line, StandartFruitLineDirection.Vertical),
    new Fruit(0, 0, StandartFruitType.Bomb, 0)
  };

  private bool hasSpecialFruit(Cell cell) {
    if (Cell.canSwipeCell(cell) && Cell.hasFruit(cell)) {
      Fruit fruit = cell.fruit;
      if (fruit.type == StandartFruitType.Bomb || fruit.type == StandartFruitType.Line
        || fruit.type == StandartFruitType.Super) {
        return true;
      }
    }
    return false;
  }

  private PointPtr getSpecialFruits() {
    // Rows are scanned from height - 1 down to 0, each left to right; the first swipeable special
    // wins, and null means none remain.
    for (int y = algorithm.table.height - 1; y >= 0; y--) {
      for (int x = 0; x < algorithm.table.width; x++) {
        Cell cell = algorithm.table.getCell2(x, y);
        if (hasSpecialFruit(cell)) {
          return new PointPtr(x, y);
        }
      }
    }
    return null;
  }

  private void detonateSpecialFruitsOnBoard() {
    PointPtr pointPtr = getSpecialFruits();
    while (pointPtr != null) {
      Cell cell = algorithm.table.getCell(pointPtr);
      // Zero becomes 1, which bombFruit and lineFruit treat as ready, since they count down only
      // values above 1.
      if (cell.fruit.delayedDetonation == 0) {
        cell.fruit.delayedDetonation = 1;
      }
      comboUtils.core.detonation.detonateAndFallDownMatching();
      pointPtr = getSpecialFruits();

      int colors_count = comboUtils.core.fruitSpawn.getColorsCount();
      int addAfterIterations = addColorsOnIteration[colors_count];
      if (detonateIteration >= addAfterIterations) {
        comboUtils.core.fruitSpawn.addFruitColor(StandartCombinations.allowedColors);
      }
      detonateIteration++;
    }
  }

  private void placeSpecialFruits() {
    int detonation_end_time = algorithm.taskPlanner.getLastTaskEndTime();

    List<Point> special_places = new List<Point>();
    algorithm.table.forEach(delegate (Cell cell, Point p) {
      if (Cell.hasFruit(cell) && cell.fruit.type == StandartFruitType.Normal) {
        special_places.Add(p);
      }
    });
    // At most one placement per remaining move, matching the move PlaceBonusFruit subtracts during
    // its animation.
    int count = System.Math.Min(special_places.Count, comboUtils.core.game_status.moves);

    URandom.shuffleArray(special_places);
    special_places = special_places.GetRange(0, count);
    if (special_places.Count > 0) {
      foreach (Point p in special_places) {
        Cell current = algorithm.table.getCell(p);

        Fruit setFruit = URandom.getArrayRandomElement(replacements);
        Fruit replacement = new Fruit(algorithm.NextID, current.fruit.color, 
          setFruit.type, setFruit.lineDirection);
        Fruit toReplace = current.fruit;
        // The model changes now; each sprite swap starts after all queued tasks end and 150 after
        // the previous one: 0, 150, 300 past that end for three fruits.
        current.fruit = replacement;

        FigureDetonation info = FigureDetonation.createFromPoint(p);
        Default_DetonateInfo detonateInfo = new Default_DetonateInfo();
        detonateInfo.replacementFruit = replacement;
        StateChange place_change = StateChange.create(DefaultFruitStates.PlaceBonusFruit, p,
          ReplacementTime, detonation_end_time, toReplace.ID, detonateInfo);
        info.addPointScore(p, BonusFruitScore, toReplace);
        info.addAnimationAction(p, place_change);
        comboUtils.core.calculateDetonation.sendToAnimation(info);
        detonation_end_time += AddBonusFruitInterval;
      }
    }
  }

  public void addBonusScore() {
    comboUtils.core.calculateDetonation.allowScore = true;
    comboUtils.core.game_status.addScore(50);
    detonateIteration = 0;
    detonateSpecialFruitsOnBoard();
    placeSpecialFruits();
    detonateSpecialFruitsOnBoard();
  }
}
