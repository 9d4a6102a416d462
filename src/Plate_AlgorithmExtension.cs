/*
 * Rotates every plate a quarter turn after a user-started detonation pass that detonated
 * something. A plate covers a 2x2 block and is identified by its anchor, the multi-layer's first
 * point; the anchors are found by one table scan and then cached. The start callback sets a flag
 * on user-started passes. The finish callback checks the flag, moves each plate cell's fruit into
 * the next cell of the cycle and writes the result into the table. It then queues move-fruit and
 * rotate-plate state changes together as the last timeframe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RotatePlate_Task
{
	public Point platePoint;

	public class FruitMove
	{
		public int fruitId;
		public Point from;		
		public Point to;
		public Fruit fruit;
	}
	
	public List<FruitMove> fruitsMovements = new List<FruitMove>();
}

public class Plate_AlgorithmExtension : Layers_AlgorithmExtension
{
	const int StartDelay = 100;

	const int OneCellRotateTime = 300;

	protected int layerId;

	/// <summary>
	/// Built on first use and never rebuilt, so plate positions are taken as fixed for the
	/// extension's lifetime.
	/// </summary>
	Dictionary<Point, int> plates_position;
	
	bool is_going_to_fly;

	public Plate_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
		layerId = this.config.layerInfo.layerId;
	}	

	/// <summary>
	/// Offsets from the anchor in cycle order; each cell's fruit moves to the next entry, and the
	/// last one wraps to the first.
	/// </summary>
	static Point[] PlatePoints = new Point[]
	{
		new Point(0, 0),
		new Point(0, -1),
		new Point(1, -1),
		new Point(1, 0)
	};	

	Dictionary<Point, int> getPlatesPosition()
	{
		if (plates_position != null)
		{
			return plates_position;
		}

		plates_position = new Dictionary<Point, int>();
		algorithm.table.forEach((cell, point) =>
		{
			MultiLayer l = cell.getMultiLayer(layerId);
			// Only the anchor cell is recorded, so a plate spanning four cells is counted once.
			if (l != null && point.Equals(l.points[0]))
			{
				plates_position[point] = 1;
			}
		});
		
		return plates_position;
	}
		
	protected virtual void hook_detonateEverything_start(bool user_iniated)
	{
		if (user_iniated)
		{
			is_going_to_fly = true;
		}
	}
	
	protected virtual bool hook_detonateEverything_finish(bool has_something_detonated)
	{
		if (is_going_to_fly && has_something_detonated)
		{
			is_going_to_fly = false;
			var platesPosition = getPlatesPosition();
			var state_changes = new List<StateChange>();

			foreach (Point point in platesPosition.Keys)
			{
				RotatePlate_Task task = new RotatePlate_Task();
				task.platePoint = point;				

				// Example with anchor (3,5): the fruit at (3,5) goes to (3,4), (3,4) to (4,4),
				// (4,4) to (4,5), and (4,5) back to (3,5). Any pair with a missing cell is
				// skipped.
				for (int i = 0; i < 4; i++)
				{	
					Point cur = new Point(point.x + PlatePoints[i].x, point.y + PlatePoints[i].y);
					int j = (i + 1) % 4;
					Point next = new Point(point.x + PlatePoints[j].x, point.y + PlatePoints[j].y);

					Cell curCell = algorithm.table.getCell(cur);
					Cell nextCell  = algorithm.table.getCell(next);

					if (curCell != null && nextCell != null)
					{
						var move = new RotatePlate_Task.FruitMove();
						// All four fruits are captured before any cell is written, so no fruit is
						// overwritten before it is read. A null fruit is carried too, which leaves
						// the target cell empty.
						move.fruit = curCell.fruit;

						if (move.fruit != null)
						{
							move.fruitId = move.fruit.ID;
						}
						
						move.from = cur;
						move.to = next;

						task.fruitsMovements.Add(move);
					}					
				}				

				foreach (var move in task.fruitsMovements)
				{					
					Cell fruitCell = algorithm.table.getCell(move.to);					
					fruitCell.fruit = move.fruit;
					
					// Only moves that carry a fruit produce an animation change.
					if (move.fruit != null)
					{
						state_changes.Add(StateChange.create(
							PlateFeature.StateMoveFruit,
							/* point= */ move.from,
							OneCellRotateTime,
							0,
							/* argument= */ move.fruitId,
							/* destination= */ new PointPtr(move.to),							
							/* sync_with_next= */ true));
					}
				}				

				state_changes.Add(StateChange.create(
					PlateFeature.StateRotatePlate,
					point,					
					OneCellRotateTime,					
					0,
					/* argument= */ 0,
					null,
					/* sync_with_next= */ true));
			}

			// All plates' changes share one start delay and are added as a single final timeframe.
			int delay = algorithm.taskPlanner.getMinStartDelay(state_changes, 0);
			algorithm.taskPlanner.addTasksWithDelayAsLastTimeframe(delay, state_changes);
			
			return true;
		}
		else
		{
			// The flag is cleared in every case, so each rotation needs a new user-started pass.
			is_going_to_fly = false;
			return false;
		}
	}

	public override List<DetonationStartCallback> getDetonationStartCallbacks()
	{
		var res = base.getDetonationStartCallbacks();
		if (res == null)
		{
			res = new List<DetonationStartCallback>();
		}
		
		res.Add(hook_detonateEverything_start);
		return res;
	}
	
	public override List<DetonationFinishedCallback> getDetonationFinishedCallbacks()
	{
		var res = base.getDetonationFinishedCallbacks();
		if (res == null)
		{
			res = new List<DetonationFinishedCallback>();
		}
		
		res.Add(hook_detonateEverything_finish);
		return res;
	}
	
	public override List<AnimationExtension> getAnimationExtensions()
	{
		List<AnimationExtension> list = base.getAnimationExtensions();
			
		list.Add(new Plate_BasicAnimation(config));
		return list;
	}
}
