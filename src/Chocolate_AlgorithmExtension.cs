/*
 * Spreads chocolate. A player-started detonation pass that detonated something but removed no
 * chocolate adds a chocolate layer on one random fruit cell next to a chocolate or chocolate
 * maker. has_chocolate and has_chocolate_maker decide whether the start hook listens.
 * onLayerRemoved sets chocolate_detonated while listening, and the finish hook then calls
 * placeNewChocolate. Placement first tries the neighbours of the last chocolate this extension
 * created, then scans the whole table.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chocolate_AlgorithmExtension : Layers_AlgorithmExtension
{
	public Chocolate_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
	}
	
	/// <summary>
	/// Called from ChocolateMaker_AlgorithmExtension.init. From then on, cells holding layer_id
	/// count as sources, and placeNewChocolate never clears has_chocolate.
	/// </summary>
	public void enableChocolateMaker(int layer_id)
	{
		has_chocolate_maker = true;
		chocolate_maker_layer = layer_id;
	}
	
	public override void init()
	{
		base.init();
		algorithm.table.forEach((Cell cell, Point cellPoint) => {
			if (cell != null) {
				if (cell.getLayer(rules.layerId) > 0) {
					has_chocolate = true;
				}
			}
		});
	}
	
	public override void addLayerSinglePoint(int delay, FigureDetonation info, Point p, Cell cell,
		int layers_diff, bool removeFruit, bool notify_statistics
	)
	{
		base.addLayerSinglePoint(delay, info, p, cell, layers_diff, removeFruit, notify_statistics);
		// Any addition through this method turns spreading back on after placeNewChocolate has
		// cleared the flag.
		has_chocolate = true;
	}

	bool has_chocolate = false;
	bool has_chocolate_maker = false;
	bool listening_move = false;
	bool chocolate_detonated = false;
	int chocolate_maker_layer = 0;
	/// <summary>
	/// Where the most recent chocolate was placed. It is null until the first placement and is kept
	/// after that chocolate is removed; such a cell is no longer a source, so the full scan is
	/// used.
	/// </summary>
	PointPtr last_chocolate_created = null;
	
	protected override void onLayerRemoved(int delay, FigureDetonation info, Point point, Cell cell,
                                           bool is_neighboor, int remaining)
	{
		if (listening_move) {
			chocolate_detonated = true;
		}
	}
	
	private void hook_detonateEverything_start(bool user_initiaded)
	{
		if  (has_chocolate || has_chocolate_maker) {
			if (user_initiaded) {
				listening_move = true;
				chocolate_detonated = false;
			}
		}
	}
	
	private bool hook_detonateEverything_finish(bool has_something_detonated)
	{
		// Grows only when the move detonated something and none of it was chocolate. For example,
		// clearing one chocolate cell during a move prevents growth that turn.
		if (listening_move && has_something_detonated && !chocolate_detonated) {
			placeNewChocolate();
		}
		
		listening_move = false;
		return false;
	}
	
	static Point[] CellNeighbors = new Point[] { new Point(0, 1), new Point(0, -1), new Point(1, 0), new Point(-1, 0) };
	
	private void placeNewChocolateInPoint(List<Point> candidates)
	{
		Point p = URandom.getArrayRandomElement(candidates);
		last_chocolate_created = new PointPtr(p);
		int delay = algorithm.taskPlanner.getLastTaskEndTime();
		List<Point> points = new List<Point>();
		points.Add(p);
		addLayer(delay, points, true, true);
	}
	
	private bool hasChocolateSource(Cell cell)
	{
		if (cell != null) {
			if (cell.getLayer(rules.layerId) > 0) {
				return true;
			}
			if (has_chocolate_maker && cell.getLayer(chocolate_maker_layer) > 0) {
				return true;
			}
		}
		return false;
	}
	
	private bool canPlaceChocolate(Cell cell)
	{
		if (Cell.hasFruit(cell) && cell.fruit.type == StandartFruitType.Standart &&
			Cell.canSwipeCell(cell)
		) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Set whenever getPointExpandCandidates meets a source cell, even one with no free neighbour.
	/// placeNewChocolate resets it before searching.
	/// </summary>
	bool chocolate_found = false;
	
	private List<Point> getPointExpandCandidates(Point point)
	{
		List<Point> candidates = new List<Point>();
		Table table = algorithm.table;
		Cell cell = table.getCell(point);
		if (hasChocolateSource(cell)) {
			chocolate_found = true;
			foreach (Point p in CellNeighbors) {
				Point neigh = new Point(point.x + p.x, point.y + p.y);
				Cell neigh_cell = table.getCell(neigh);
				if (neigh_cell != null && canPlaceChocolate(neigh_cell)) {
					candidates.Add(neigh);
				}
			}
		}
		return candidates;
	}
	
	private void placeNewChocolate()
	{
		List<Point> candidates = new List<Point>();
		chocolate_found = false;
		if (last_chocolate_created != null) {
			candidates = getPointExpandCandidates((Point)last_chocolate_created);
		}
		if (candidates.Count == 0) {
			// Fallback over every cell. A cell next to two sources is added twice, which doubles
			// its weight in the random pick.
			algorithm.table.forEach((Cell cell, Point point) => {
				List<Point> points = getPointExpandCandidates(point);
				if (points != null && points.Count > 0) {
					candidates.AddRange(points);
				}
			});
		}
		if (candidates.Count > 0) {
			placeNewChocolateInPoint(candidates);
		} else {
			// With no candidates, spreading is switched off only if no source cell exists and no
			// maker is enabled. Sources that are blocked on every side keep it on.
			if (!chocolate_found && !has_chocolate_maker) {
				has_chocolate = false;
			}
		}
	}
	
	public override List<DetonationStartCallback> getDetonationStartCallbacks()
	{
		List<DetonationStartCallback> list = base.getDetonationStartCallbacks();
		if (list == null) {
			list = new List<DetonationStartCallback>();
		}
		list.Add(new DetonationStartCallback(hook_detonateEverything_start));
		return list;
	}
	
	public override List<DetonationFinishedCallback> getDetonationFinishedCallbacks()
	{
		List<DetonationFinishedCallback> list = base.getDetonationFinishedCallbacks();
		if (list == null) {
			list = new List<DetonationFinishedCallback>();
		}
		list.Add(new DetonationFinishedCallback(hook_detonateEverything_finish));
		return list;
	}
}
