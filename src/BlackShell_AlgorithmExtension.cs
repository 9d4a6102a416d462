/*
 * Grows a layer on cells that still hold it when a player-started detonation pass leaves them
 * untouched, up to a cap read from the level info. init records every cell holding the layer in
 * blackShell_map. While a move runs, onLayerRemoved marks hit points in blackShell_detonatedMap
 * and drops points whose layer reached zero. When a pass that detonated something finishes, every
 * tracked point that was not hit and is below max_layers is passed to addLayer, scheduled after
 * the last planned task. Both hooks reach the algorithm through the two callback-list overrides.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackShell_AlgorithmExtension : Layers_AlgorithmExtension
{
	public BlackShell_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
	}
	
	public override void init()
	{
		base.init();
		BlackShell_LevelInfo subinfo = algorithm.level_info.getExtensionInfo<BlackShell_LevelInfo>(BlackShell_LevelInfo.LevelInfoId);
		max_layers = subinfo.maxLayers;
		
		blackShell_map = new Dictionary<Point, int>();
		algorithm.table.forEach((Cell cell, Point p) => {
			if (cell != null) {
				if (cell.getLayer(rules.layerId) > 0) {
					blackShell_map[p] = 1;
				}
			}
		});
		blackShell_detonatedMap = new Dictionary<Point, int>();
	}
	
	protected override void onLayerRemoved(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor, int remaining)
	{
		// Marked even when no move is being listened to. The start hook clears this map, so only
		// hits after a user-initiated start count.
		blackShell_detonatedMap[point] = 1;
		if (remaining == 0 && blackShell_map.ContainsKey(point)) {
			blackShell_map.Remove(point);
		}
	}
	
	bool listening_move = false;
	
	private List<Point> getNotDetonate()
	{
		List<Point> not_detonated = new List<Point>();
		foreach (Point p in blackShell_map.Keys) {
			if (!blackShell_detonatedMap.ContainsKey(p)) {
				not_detonated.Add(p);
			}
		}
		return not_detonated;
	}
	
	private void addShellLayer(List<Point> p)
	{
		int delay = algorithm.taskPlanner.getLastTaskEndTime();
		addLayer(delay, p, false, true);
	}
	
	private void hook_detonateEverything_start(bool user_initiaded)
	{
		// Listening starts only for player moves and only while some shell cell is left, so an
		// empty map means the layer never grows again.
		if (user_initiaded && blackShell_map.Count > 0) {
			listening_move = true;
			blackShell_detonatedMap.Clear();
		}
	}
	
	private Dictionary<Point, int> blackShell_detonatedMap;
	private Dictionary<Point, int> blackShell_map;
	private int max_layers;
	
	private bool hook_detonateEverything_finish(bool has_something_detonated)
	{
		if (listening_move && has_something_detonated) {
			List<Point> not_detonated = getNotDetonate();
			int layerId = rules.layerId;
			List<Point> not_maxed = new List<Point>();
			foreach (Point p in not_detonated) {
				Cell cell = algorithm.table.getCell(p);
				int layers = cell.getLayer(layerId);
				// Cells already at the cap are skipped. For example, with maxLayers 3 a cell
				// holding 3 layers stays as it is, while one holding 2 is grown.
				if (layers < max_layers) {
					not_maxed.Add(p);
				}
			}
			addShellLayer(not_maxed);
		}
		
		listening_move = false;
		// Cleared on every finish, listening or not, so marks from passes the player did not start
		// do not carry into the next move.
		blackShell_detonatedMap.Clear();
		return false;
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
