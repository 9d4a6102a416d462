/*
 * Controls how negative flying layers move. A layer can land only on a cell that holds a normal
 * fruit. When it starts flying, it applies the replacement from the Replacement_AlgorithmExtension
 * that init fetches by id. The replacement is skipped if that point had a detonation under the
 * layer during the current detonation pass. Those points are recorded in bees_detonated_near,
 * which is cleared at the start of each pass.
 */
using UnityEngine;
using System.Collections.Generic;


public class NegativeFlying_AlgorithmExtension : FlyingLayer_AlgorithmExtension
{
	int replacementExtensionId;
	Replacement_AlgorithmExtension replacementExtension;

	/// <summary>
	/// Only the presence of a key matters; the stored value is always 1.
	/// </summary>
	Dictionary<Point, int> bees_detonated_near = new Dictionary<Point, int>();

	public NegativeFlying_AlgorithmExtension(
		StandartLayers.Config config,
		int replacementExtensionId) : base(config)
	{
		this.replacementExtensionId = replacementExtensionId;
	}
	
	public override void init()
	{
		base.init();
		replacementExtension = algorithm.getExtension<Replacement_AlgorithmExtension>(replacementExtensionId);
	}
	
	protected override bool canFlyToCell(Cell cell)
	{
		return (Cell.hasFruit(cell) && cell.fruit.type == FruitType.Normal);		
	}
	
	protected override void onLayerStartingFlying(int delay, FigureDetonation info, Point point, Cell cell)
	{
		if (!bees_detonated_near.ContainsKey(point))
		{
			// if we detonated - don't apply replace second time
			replacementExtension.applyReplacement(delay, info, point, cell);
		}
	}	
	
	protected override void onLayerUnderDetonation(
		int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
	{		
		// remember, we detonated the layer
		bees_detonated_near[point] = 1;
	}
	
	protected override void hook_detonateEverything_start(bool user_initated)
	{
		bees_detonated_near.Clear();
		base.hook_detonateEverything_start(user_initated);
	}
}
