/*
 * DefaultFruitStates holds the detonation state ids that StandartCombinations.init assigns.
 * DefaultSwipeCombos is an algorithm extension: its init builds one shared ComboUtils and the
 * handlers for super, bomb, line and normal fruits, bonus score and starting boosters. It then
 * hands their methods to the core through its getter lists: swipe combos, detonation calculators,
 * special-fruit placers, the booster callback, the predefined-fruits hook and the animation. The
 * getters use those handlers, so init must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultFruitStates {

	/// <summary>
	/// All of these stay 0 until StandartCombinations.init replaces them.
	/// </summary>
	public static int Tag_Detonate = 0;
	public static int DetonateNormal;
	public static int DetonateLine;
	public static int DetonateBomb1;
	public static int DetonateBomb2;
	public static int DetonateSuperCenter;
	public static int DetonateSuperReplace;
	public static int PlaceBonusFruit;
}

/**
 * Класс создает систему детонаций для базовых фишек - полоски, бомбы, суперфишки.
 */
public class DefaultSwipeCombos : AlgorithmExtension{
	
	/// <summary>
	/// Assigned once when the class is first initialized and returned by getId.
	/// </summary>
	public static int ID = assignExtensionID();

	Default_SuperFruit superFruit;
	Default_Bomb bomb;
	Default_Lines lines;
	Default_BonusScore bonusScore;
	ComboUtils comboUtils;
	Default_NormalFruit detonations;
	Default_StartingBoosters startingBoosters;

	/// <summary>
	/// ComboUtils is created first because every handler receives it. The bonus hook is assigned
	/// with =, replacing any hook already on the core's detonation.
	/// </summary>
	public override void init() {
		this.comboUtils  = new ComboUtils(algorithm);
		superFruit = new Default_SuperFruit(algorithm, comboUtils);
		bomb = new Default_Bomb(algorithm, comboUtils);
		lines = new Default_Lines(algorithm, comboUtils);
		detonations = new Default_NormalFruit(algorithm, comboUtils);
        bonusScore = new Default_BonusScore(algorithm, comboUtils);
        startingBoosters = new Default_StartingBoosters(algorithm, comboUtils);

        ////callbacks/////

        comboUtils.core.detonation.hookAddBonusScore = bonusScore.addBonusScore;
	}

	public FruitDetonationResult createFruitNormalResult(Fruit f, int delay) {
		return comboUtils.createFruitNormalResult(f, delay);
	}

	/// <summary>
	/// Unlike ComboUtils.simpleEraseCell, this skips empty cells and neither reports an aim nor
	/// processes the figure point.
	/// </summary>
	public void removePointFruit(int delay, FigureDetonation info, Point point) {
		Cell cell = algorithm.table.getCell(point);
		if(Cell.hasFruit( cell )) {
			comboUtils.normalFruit.removePointAsNormalFruit( delay, info, point, cell.fruit, null );
			cell.fruit = null;
		}
	}

	public void addRandomFruit(int fruit_type, int delay, FigureDetonation info, Point point, Cell cell) {
		comboUtils.addRandomFruit(fruit_type, delay, info, point, cell);
	}

	public void addCustomFruit(Fruit f, int delay, FigureDetonation info, Point point, Cell cell) {
		comboUtils.addCustomFruit(f, delay, info, point, cell );
	}

    /// <summary>
    /// The bomb booster is handled by the normal-fruit handler and stripes by the line handler. Any
    /// other booster returns false, meaning it was not handled here.
    /// </summary>
    private bool applyStandartBooster(Point p, Booster booster) {
        if (booster == Booster.Bomb) {
            detonations.applyBombBooster(p);
            return true;
        } else if (booster == Booster.Stripes) {
            lines.applyLineBooster(p);
            return true;
        }
        return false;
    }

	/// <summary>
	/// Processors are listed super, line, then bomb.
	/// </summary>
	public override List<SwipeComboProcessor> getSwipeCombos() {
		List<SwipeComboProcessor> result = new List<SwipeComboProcessor>();
		result.Add(new SwipeComboProcessor(superFruit.comboProcessor));
		result.Add(new SwipeComboProcessor(lines.comboProcessor));
		result.Add(new SwipeComboProcessor(bomb.comboProcessor));
		return result;
	}
	/// <summary>
	/// Calculators are listed normal, line, bomb, then super.
	/// </summary>
	public override List<FruitDetonationCalculator> getCalculatorFruit() {
		List<FruitDetonationCalculator> result = new List<FruitDetonationCalculator>();
		//обычные фишки
		result.Add(new FruitDetonationCalculator(detonations.normalFruit));
		result.Add(new FruitDetonationCalculator(lines.lineFruit));
		result.Add(new FruitDetonationCalculator(bomb.bombFruit));
		result.Add(new FruitDetonationCalculator(superFruit.superFruit));
		return result;
	}
	public override List<AnimationExtension> getAnimationExtensions() {
		List<AnimationExtension> special_fruits = new List<AnimationExtension>();
		special_fruits.Add(new DefaultFruitDetonationAnimation());
		return special_fruits;
	}
	/// <summary>
	/// Placers are listed super, bomb, then line.
	/// </summary>
	public override List<PlaceSpecialFruitsInFigure> getSpecialFruitsPlacer() {
		List<PlaceSpecialFruitsInFigure> placers = new List<PlaceSpecialFruitsInFigure>();
		placers.Add(new PlaceSpecialFruitsInFigure(superFruit.placeSuperInFigure));
		placers.Add(new PlaceSpecialFruitsInFigure(bomb.placeBombInFigure));
		placers.Add(new PlaceSpecialFruitsInFigure(lines.placeLineInFigure));
		return placers;
	}

    public override List<BoosterCallback> getApplyBooster() {
        List<BoosterCallback> result = new List<BoosterCallback>();
        result.Add(new BoosterCallback(applyStandartBooster));
        return result;
    }

    /// <summary>
    /// Starting boosters are placed through the hook that fires after the predefined fruits are
    /// added.
    /// </summary>
    public override List<CallbackVoid> hooksPredefinedFruitsAdded() {
        List<CallbackVoid> result = new List<CallbackVoid>();
        result.Add(startingBoosters.placeStartingBoosters);
        return result;
    }

	public override int getId() {
		return ID;

	}
}
