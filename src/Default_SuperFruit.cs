/*
 * Implements the color-clearing Super fruit. placeSuperInFigure puts a new Super where a match of
 * five or more detonates, and superFruit fires an existing Super at the most common color.
 * comboProcessor handles swipes involving a Super: it clears the second fruit's color, turns that
 * color into lines or bombs, or sweeps the whole table when two Supers meet. Every detonation ends
 * in detonateMagicFruits, which removes the Super, schedules its center animation and then reaches
 * the other points with delays that grow with their distance from the board center.
 */
using UnityEngine;
using System.Collections.Generic;

public class Default_SuperFruit
{
    private const int CreateSuperScore = 0;
    private const int DetonateSuperScore = 1;

    public const int SuperFlyTime = 400;

    public const int SuperDetonate = 250;
    /// <summary>
    /// Builds the special fruit that replaces a Normal fruit, given its countdown.
    /// </summary>
    private delegate Fruit FruitReplacement(int detonation_delay);

    public const int SuperStartOther = 200;
    public const int SuperPropagationTime = 60;
    public const int SuperReplaceTime = 100;

    private Algorithm algorithm;
    private ComboUtils comboUtils;

    public Default_SuperFruit(Algorithm algorithm, ComboUtils comboUtils)
    {
        this.algorithm = algorithm;
		this.comboUtils = comboUtils;
    }

    #region placement

    private Line findLineForSuper(Figure figure)
    {
        foreach (var line in figure.lines)
        {
            // Only the first line of at least five points qualifies; shorter figures get no Super.
            if (line.size() >= 5)
            {
                return line;
            }
        }
        return null;
    }

	public FruitDetonationResult superFruit(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
	{
		if (is_neighboor) return null;

		var fruit = cell.fruit;
        if (fruit.type == StandartFruitType.Super)
        {
            // A Super with a countdown above one only loses one step per hit and goes off at one
            // or zero. With delayedDetonation 3 it survives two detonations and fires on the
            // third.
            if (fruit.delayedDetonation > 1)
            {
                fruit.delayedDetonation--;
                return null;
            }

            // autostart is false, so this adds to the caller's info without sending it to
            // animation.
            detonateMagicFruitWithMaxColor(delay, point, info, false);
			return comboUtils.createFruitNormalResult(fruit, delay);
        }

        return null;
    }

    public void placeSuperInFigure(FigureDetonation info)
    {
        var figure = info.figure;
        var superline = findLineForSuper(figure);
        if (superline != null)
        {
            var swipe = comboUtils.core.swipe.getLastSwipeInfo();
            // The spot is chosen from the line and the last swipe. Nothing is created if no spot
            // is found.
            var emptyspace = comboUtils.findEmptySpaceForSpecialFruit(superline, swipe, info);
            if (emptyspace != null)
            {
				var colored_fruit = algorithm.table.getCell((Point)emptyspace).fruit;

                info.figureCenter = (Point)emptyspace;
                info.addPointScore((Point)emptyspace, CreateSuperScore * comboUtils.getIterationCoeficient(), colored_fruit);

                // The new Super has color 0 and an ID from NextID. The solver is told of it before
                // it is stored in replaceFruitsDuringDetonation under the chosen point.
                var new_magic = new Fruit(algorithm.NextID, 0, StandartFruitType.Super, 0);
				comboUtils.core.solver.onFruitCreated(new_magic);
                info.replaceFruitsDuringDetonation[(Point)emptyspace] = new_magic;
            }
        }
    }
    #endregion

    #region magic fruit line/bomb/magic

    private Fruit replaceWithBomb(Fruit f_color, int detonation_delay)
    {
        // The replacement keeps the source fruit's color and starts with the given countdown.
        return new Fruit(algorithm.NextID, f_color.color, StandartFruitType.Bomb, 0)
        {
            delayedDetonation = detonation_delay
        };
    }
    /// <summary>
    /// Captures the source fruit so the delegate only needs the countdown.
    /// </summary>
    private FruitReplacement getBombReplacement(Fruit f_color)
    {
        return (int detonation_delay) => {
            return replaceWithBomb(f_color, detonation_delay);
        };
    }
    private Fruit replaceWithLine(Fruit f_color, int detonation_delay)
    {
        int line_dir = StandartFruitLineDirection.Horizontal;
        // Range with int arguments excludes 2, so each direction has even odds.
        if (Random.Range(0, 2) == 1)
        {
            line_dir = StandartFruitLineDirection.Vertical;
        }
        return new Fruit(algorithm.NextID, f_color.color, StandartFruitType.Line, line_dir)
        {
            delayedDetonation = detonation_delay
        };
    }
    private FruitReplacement getLineReplacement(Fruit f_color)
    {
        return (int detonation_delay) =>
        {
            return replaceWithLine(f_color, detonation_delay);
        };
    }


    /// <summary>
    /// With detonate false this only reports whether the swipe is a Super combo. The Super cell is
    /// the main point; when both cells hold a Super, the swiped one is main. Cases are checked in
    /// the order Super, Line, Bomb, plain color. A second fruit with no color that matches none of
    /// them gives false.
    /// </summary>
    public bool comboProcessor(SwipeInfo info, bool detonate)
    {

        var swipe_fruit_type = info.swipeCell.fruit.type;
        var to_fruit_type = info.toCell.fruit.type;
        if (swipe_fruit_type == StandartFruitType.Super || to_fruit_type == StandartFruitType.Super)
        {
            Point main_point;
            Fruit second_fruit = null;
            Point second_point;
            if (swipe_fruit_type == StandartFruitType.Super)
            {
                main_point = info.swipe;
                second_point = info.to;
                second_fruit = info.toCell.fruit;
            }
            else
            {
                main_point = info.to;
                second_point = info.swipe;
                second_fruit = info.swipeCell.fruit;
            }

            if (second_fruit.type == StandartFruitType.Super)
            {
                if (detonate)
                {
                    detonateMagicAll(0, main_point, second_point);
                }
                return true;
            }
            if (second_fruit.type == StandartFruitType.Line)
            {
                if (detonate)
                {
                    detonateMagicFruitWithDefinedColor(0, main_point, second_fruit.color, getLineReplacement(second_fruit));
                }
                return true;
            }
            if (second_fruit.type == StandartFruitType.Bomb)
            {
                if (detonate)
                {
                    detonateMagicFruitWithDefinedColor(0, main_point, second_fruit.color, getBombReplacement(second_fruit));
                }
                return true;
            }
            if (Fruit.hasColor(second_fruit))
            {
                if (detonate)
                {
                    detonateMagicFruitWithDefinedColor(0, main_point, second_fruit.color);
                }
                return true;
            }
        }

        return false;
    }

    private void detonateMagicFruitWithDefinedColor(int delay, Point point, int color, FruitReplacement replacements = null)
    {
        // Only points of the given color that have no pending countdown are hit.
        var each_color_elements = groupFruitsByColor();
        var points = each_color_elements[color];
        detonateMagicFruits(delay, point, points, null, replacements);
    }

    private Dictionary<int, List<Point>> groupFruitsByColor()
    {
        var each_color_elements = new Dictionary<int, List<Point>>();

        algorithm.table.forEach((curr_cell, point) =>
        {
            var color = Cell.getCellColor(curr_cell);
            // Cells without a usable fruit get -1 from getCellColor and are skipped. Fruit already
            // counting down on delayedDetonation are also kept out of the color sets.
            if (color >= 0 && curr_cell.fruit.delayedDetonation == 0)
            {
                if (!each_color_elements.ContainsKey(color))
                {
                    each_color_elements[color] = new List<Point>();
                }
                each_color_elements[color].Add(point);
            }
        });
        return each_color_elements;
    }

    private void detonateMagicAll(int delay, Point main, Point second)
    {
		// The second Super is cleared and processed as a plain fruit first, so it does not fire
		// its own color sweep.
		var info = FigureDetonation.createFromPoint(second);
		var cell = algorithm.table.getCell(second);
		comboUtils.normalFruit.removePointAsNormalFruit(delay, info, second, cell.fruit);
        cell.fruit = null;

        comboUtils.core.calculateDetonation.processFigurePoint(info, second, delay, 0);

        List<Point> points = new List<Point>();
        // Every point on the table except the main Super is targeted.
        algorithm.table.forEach((curr_cell, p) => {
            if (!p.Equals(main)) {
                points.Add(p);
            }
        });
        detonateMagicFruits(delay, main, points, info);
    }

	private Dictionary<Point, int> getSuperDetonationDelay(int delay, List<Point> points) {
		var table = this.algorithm.table;
		// The delay grows by SuperPropagationTime per cell of distance from the board center. On
		// an 8 by 8 board the center is (4, 4); point (1, 0) is 5 away, so it gets delay + 300.
		var center = new Vector2 (table.width, table.height) * 0.5f;
		Dictionary<Point, int> anim_delay = new Dictionary<Point, int> ();
		foreach (var p in points) {
			var distance = Vector2.Distance (center, (Vector2)p);
			anim_delay [p] = delay + Mathf.RoundToInt (distance * SuperPropagationTime);
		}
		return anim_delay;
	}

    private void detonateSuperPoints(int delay, List<Point> points, FigureDetonation info)
    {
		var anim_delay = getSuperDetonationDelay(delay, points);

		comboUtils.core.calculateDetonation.expandDetonation(anim_delay, info);
    }

	private void replaceAndDetonateSuperPoints(int delay, List<Point> points, FigureDetonation info, FruitReplacement replacements)
    {
		var anim_delay = getSuperDetonationDelay(delay, points);

		for (int i = 0; i < points.Count; i++) {
			Point p = points [i];
            var curr_cell = algorithm.table.getCell(p);
            var curr_fruit = curr_cell.fruit;
			var action = StateChange.create (DefaultFruitStates.DetonateSuperReplace, p, SuperReplaceTime, delay + anim_delay [p], curr_fruit.ID);

			// The countdown shrinks as y grows: with height 9, y 2 gives 8 and y 8 gives 2.
			int detonation_delay = algorithm.table.height - p.y + 1;
            // Normal fruit are swapped for the new special fruit, which is also passed to the
            // animation as its argument. Other fruit keep their type and only get a countdown if
            // they have none. Nothing is detonated in this method itself.
            if (curr_cell.fruit.type == StandartFruitType.Normal)
            {
                var replace_fruit = replacements(detonation_delay);
                action.argument = replace_fruit;
                curr_cell.fruit = replace_fruit;
            }
            else if (curr_cell.fruit.delayedDetonation == 0)
            {
                curr_cell.fruit.delayedDetonation = detonation_delay;
            }

            info.addAnimationAction(p, action);
        }
    }

    private void detonateMagicFruits(int delay, Point center, List<Point> points, FigureDetonation info, FruitReplacement replacements = null, bool autostart = true)
    {
        if (info == null)
        {
            info = FigureDetonation.createFromPoint(center);
        }

        var cell = algorithm.table.getCell(center);
        var magic_fruit = cell.fruit;
        // The Super is removed and processed at delay. Its center animation lasts SuperDetonate +
        // SuperFlyTime = 650, and the other points start SuperStartOther = 200 after delay.
        cell.fruit = null;
        comboUtils.core.calculateDetonation.processFigurePoint(info, center, delay, 0);

        var action = StateChange.create(DefaultFruitStates.DetonateSuperCenter, center, SuperDetonate + SuperFlyTime, delay, magic_fruit.ID);
        info.addAnimationAction(center, action);

        var iteration = comboUtils.getIterationCoeficient();
        info.addPointScore(center, DetonateSuperScore * iteration, magic_fruit);

		var start_other = delay + SuperStartOther;
        if (replacements != null) {
			replaceAndDetonateSuperPoints(start_other, points, info, replacements);
        }
        else
        {
			detonateSuperPoints(start_other, points, info);
        }

        // With autostart false, info is left for the caller to send.
        if (autostart)
        {
            comboUtils.core.calculateDetonation.sendToAnimation(info, 0);
        }
    }

    private void detonateMagicFruitWithMaxColor(int delay, Point point, FigureDetonation info, bool autostart = true)
    {
		var points = findMaxFruitsOnTable ();
		detonateMagicFruits(delay, point, points, info, null, autostart);
    }

    private List<Point> findMaxFruitsOnTable()
    {
        var each_color_elements = groupFruitsByColor();

        var keys = new List<int>(each_color_elements.Keys);
        if (keys.Count == 0)
        {
			return new List<Point>();
        }
        var max_key = keys[0];
        var max_value = each_color_elements[max_key].Count;

        // Because of >=, a tie goes to the last key checked. An empty table gives an empty list.
        foreach (var k in keys)
        {
            var val = each_color_elements[k];
            if (val.Count >= max_value)
            {
                max_value = val.Count;
                max_key = k;
            }
        }

        return each_color_elements[max_key];
    }
    #endregion
}
