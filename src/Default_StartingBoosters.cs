/*
 * Turns starting-booster purchases into special fruit on the board. placeStartingBoosters builds
 * the offers list (one Super, then two BombStripe). addStartFruits then either converts random
 * swipeable normal fruit at once or, when there are too few, remembers random empty cells in
 * place_points. Those points are served later by createBooster, which is registered with
 * fruitSpawn as a start-fruit creator and applies the offer with the same index. bomb_stripe_offer
 * is shared by both paths, so the first BombStripe offer becomes a bomb and any later one a line.
 */
using UnityEngine;
using System.Collections.Generic;

public class Default_StartingBoosters
{
	private Algorithm algorithm;
	private ComboUtils comboUtils;

	private List<Booster> offers = new List<Booster>();
	private List<Point> place_points = new List<Point>();
	/// <summary>
	/// Counts the BombStripe offers applied so far; zero means the next one becomes a bomb.
	/// </summary>
	private int bomb_stripe_offer;

	public Default_StartingBoosters(Algorithm algorithm, ComboUtils comboUtils) {
		this.algorithm = algorithm;
		this.comboUtils = comboUtils;

		this.comboUtils.core.fruitSpawn.addStartFruitCreator(new RandomFruitCreator(createBooster));
	}

	private void applyOffer(int offer_i, Cell cell) {
		var fruit = cell.fruit;
		var offer = offers[offer_i];

		if (offer == Booster.Start_BombStripe) {
			if (bomb_stripe_offer == 0) {
				fruit.type = StandartFruitType.Bomb;
			}
			else {				
				var line_dir = StandartFruitLineDirection.Horizontal;
				if (UnityEngine.Random.value >= 0.5f) {
					line_dir = StandartFruitLineDirection.Vertical;
				}
				fruit.type = StandartFruitType.Line;
				fruit.lineDirection = line_dir;
			}
			bomb_stripe_offer++;
		}
		else if (offer == Booster.Start_Super) {
			fruit.color = 0;
			fruit.type = StandartFruitType.Super;
		}
	}

	/// <summary>
	/// Returns null for points that were not reserved. For a reserved point it changes the fruit
	/// already in the cell and returns that fruit.
	/// </summary>
	private Fruit createBooster(Point p) {
		if (place_points.Count > 0 && place_points.Contains(p)) {
			var cell = algorithm.table.getCell(p);
			var i = place_points.IndexOf(p);
			applyOffer(i, cell);

			return cell.fruit;
		}
		return null;
	}

	public void placeStartingBoosters() {
		var starter_boosters = comboUtils.core.boosters.starting_boosters;
		if (starter_boosters.Contains(Booster.Start_Super)) {
			addOffer(Booster.Start_Super, 1);
		}
		if (starter_boosters.Contains(Booster.Start_BombStripe)) {
			addOffer(Booster.Start_BombStripe, 2);
		}
		if (offers.Count > 0) {
			addStartFruits();
		}
	}

	private void addOffer(Booster booster, int quantity) {
		for (int i = 0; i < quantity; i++) {
			offers.Add(booster);
		}
	}

	public void addStartFruits()
	{
		if (offers.Count > 0) {
			var candidates_later = new List<Point>();
			var candidates_now = new List<Cell>();
			algorithm.table.forEach((cell, point) => {
				if (cell != null && cell.showable && !cell.blockMovement && cell.fruit == null) {
					candidates_later.Add(point);
				}
				if (Cell.canSwipeCell(cell) && cell.fruit.type == StandartFruitType.Normal) {
					candidates_now.Add(cell);
				}
			});

			// The two candidate lists never overlap, because the first needs an empty cell and the
			// second a cell holding a fruit. With three offers and five normal fruit, the first
			// three shuffled cells get Super, bomb and line, in that order.
			if (candidates_now.Count >= offers.Count) {
				URandom.shuffleArray(candidates_now);
				var count = offers.Count;
				for (int i = 0; i < count; i++) {
					var cell = candidates_now[i];
					applyOffer(i, cell);
				}
			}
			else {
				URandom.shuffleArray(candidates_later);
				// If there are fewer empty cells than offers, the extra offers are never placed.
				var count = System.Math.Min(candidates_later.Count, offers.Count);
				if (count > 0) {
					place_points = candidates_later.GetRange(0, count);
				}
			}
		}
	}
}
