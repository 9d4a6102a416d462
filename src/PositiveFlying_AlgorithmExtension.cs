/*
 * Lets the layer fly to any showable cell and, when it starts flying, processes that point as part
 * of the detonated figure.
 */
using UnityEngine;

public class PositiveFlying_AlgorithmExtension : FlyingLayer_AlgorithmExtension {

	public PositiveFlying_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
	}

	protected override bool canFlyToCell(Cell cell)
	{
		return cell != null && cell.showable;
	}

	protected override void onLayerStartingFlying(int delay, FigureDetonation info, Point point, Cell cell)
	{
		core.calculateDetonation.processFigurePoint(info, point, delay, 0);
	}

}
