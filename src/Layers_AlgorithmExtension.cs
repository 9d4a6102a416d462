/*
 * Implements configurable layer mechanics: a Layers_AlgorithmExtension built from a
 * StandartLayers.Config removes layers from cells that detonations reach, and can add layers.
 * Single layers are per-cell counts kept in Cell.activeLayers. Multi-layers are shared MultiLayer
 * objects that span several points and live in activeMultiLayers. detonateLayer is offered as a
 * top or bottom layer calculator: it runs the subclass hooks, applies the neighbour and
 * noDetonation rules, removes one layer, queues an animation carrying a Layers_DetonationInfo and
 * reports to the solver and aims. Cell recomputes its movement, detonation and fall flags from the
 * registered LayerInfo rules whenever its layer counts change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Payload for layer animations: layerDiff is negative for removals and positive for additions.
/// </summary>
public class Layers_DetonationInfo
{
    public int layerId;
    public int layerDiff;
    public bool showNewImmediate;
    public MultiLayer multiLayer; 
    public bool showDetonationEffect = true;

	public Layers_DetonationInfo() {
        
    }

	/// <summary>
	/// multiLayer is not copied; the multi-layer path sets it after cloning.
	/// </summary>
	public Layers_DetonationInfo clone(int layer_id, int layer_diff) {
        return new Layers_DetonationInfo() {
            layerId = layer_id,
            layerDiff = layer_diff,
            showNewImmediate = showNewImmediate,
            showDetonationEffect = showDetonationEffect
        };
    }
}

public class Layers_AlgorithmExtension : AlgorithmExtension
{
	public ShuffleMatch3Core core;
	public DefaultSwipeCombos standartCombinations;
    public StandartLayers.Config config;

    private bool allowNeighboorDetonation;
    private bool noDetonation;
    public LayerInfo rules;
    protected AimInfo aim;

    private bool isMultiLayer;
    private bool isMultiLayerTreatedAsSingle;

    /// <summary>
    /// Copied into allowPropagation on every removal result.
    /// </summary>
    private bool shouldPropagateDetonation;

    public Layers_AlgorithmExtension(StandartLayers.Config config)
    {
        this.config = config;
        this.isMultiLayer = this.config.layerInfo.isMultiLayer;
        this.isMultiLayerTreatedAsSingle = this.config.layerInfo.isMultiLayerTreatedAsSingle;
        this.allowNeighboorDetonation = config.layerInfo.allowNeigboorDetonation;
        this.shouldPropagateDetonation = config.layerInfo.shouldPropagateDetonation;
        this.noDetonation = config.noDetonation;
        rules = config.layerInfo;
        aim = config.aimInfo;
    }

    /// <summary>
    /// Must run before layers are detonated or added, since those paths use core.
    /// </summary>
    public override void init()
	{
		core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
		standartCombinations = algorithm.getExtension<DefaultSwipeCombos>(DefaultSwipeCombos.ID);
    }

    public override List<AnimationExtension> getAnimationExtensions()
    {
        var compatible = new List<AnimationExtension>();
        compatible.Add(new Layers_BasicAnimationExtension(config));

        return compatible;
    }

    /// <summary>
    /// Works only for single layers. It subtracts layers_diff from the cell's count and queues a
    /// remove animation after the extra configured delay. The aim is reported only when the count
    /// reaches exactly zero, so removing 1 from 3 leaves 2 and reports nothing. Returns null when
    /// the cell has none of this layer.
    /// </summary>
    private LayerDetonationResult removeLayerIternal(int delay, FigureDetonation info, Point point, Cell cell, int layers_diff)
    {
        if (isMultiLayer) return null;

        delay += config.detonationAdditionalDelay;

        var layers = cell.getLayer(rules.layerId);
        if (layers > 0)
        {
            
            cell.removeLayerQuantity(rules.layerId, layers_diff);
            var detonation_info = config.removeTemplate.clone(rules.layerId, -layers_diff);
            var animationAction = StateChange.create(config.StateRemoveLayer, point, config.removeDuration, delay, 0, detonation_info);
            info.addAnimationAction(point, animationAction);

            var remaining = layers - layers_diff;
            if (remaining == 0) {
                if (aim != null) {
                    core.aims.onAimIsCollected(delay, info, point, aim.taskType, 0);
                }
            }

			var result = new LayerDetonationResult (rules.layerId);
		    if (shouldPropagateDetonation) {
		        result.allowPropagation = true;
		    }
            return result;
        }
        return null;
    }

    private LayerDetonationResult removeMultiLayerIternal(int delay, FigureDetonation info, Point point, Cell cell, int layers_diff)
    {
        if (!isMultiLayer) return null;

        delay += config.detonationAdditionalDelay;

        var multilayer = cell.getMultiLayer(rules.layerId);
        if (multilayer != null) {
            if (multilayer.layers == 0) {
                return null;
            }
            // When treated as single, one hit clears every remaining layer: 3 layers become 0.
            if (isMultiLayerTreatedAsSingle) {
                layers_diff = multilayer.layers;
            }
            multilayer.layers -= layers_diff;
            if (multilayer.layers < 0) { multilayer.layers = 0;}

            var detonation_info = config.removeTemplate.clone(rules.layerId, -layers_diff);
            detonation_info.multiLayer = multilayer;

            var animationAction = StateChange.create(config.StateRemoveMultiLayer, point, config.removeDuration, delay, 0, detonation_info);
            info.addAnimationAction(point, animationAction);

            // The hit point gets the action carrying the MultiLayer. The remaining points, from
            // index 1 on, get plain remove actions with no payload.
            for (int i = 1; i < multilayer.points.Count; i++)
            {
                var p = multilayer.points[i];
                var removeAction = StateChange.create(config.StateRemoveMultiLayer, p, config.removeDuration, delay, 0, null);
                info.addAnimationAction(p, removeAction);
            }

            // Once empty, the MultiLayer is detached from every cell it covers and from the hit
            // cell, and the aim is counted once.
            if (multilayer.layers == 0)
            {
                foreach (var p in multilayer.points)
                {
                    var curr_cell = algorithm.table.getCell(p);
                    if (curr_cell != null) {
                        curr_cell.destroyMultiLayer(rules.layerId);
                    }                    
                }
                cell.destroyMultiLayer(rules.layerId);

                if (aim != null)
                {
                    core.aims.onAimIsCollected(delay, info, point, aim.taskType, 0);
                }
            }

			var result = new LayerDetonationResult (rules.layerId);
		    if (shouldPropagateDetonation) {
		        result.allowPropagation = true;
		    }
            return result;
        }
        return null;
    }

    private LayerDetonationResult detonateMultiLayer(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        var multilayer = cell.getMultiLayer(rules.layerId);
        if (multilayer != null) {
            // The hook runs before any of the refusal checks, so it sees every hit, including
            // those that remove nothing.
            onMultiLayerUnderDetonation(delay, info, point, cell, multilayer, is_neighboor);

            if (is_neighboor && !allowNeighboorDetonation)
            {
                return null;
            }

            if (noDetonation)
            {
                return null;
            }

            // A MultiLayer spans several cells, so one detonation can reach it several times.
            // Remembering the detonation id limits it to one layer per detonation.
            if (info.detonationId == multilayer.lastDetonationId)
            {
                return null;
            }

            if (!canRemoveMultiLayer(delay, info, point, cell, multilayer, is_neighboor)) {
                return null;
            }

            // Each accepted hit removes one layer; the solver is told -1 only when something was
            // removed.
            var result = removeMultiLayerIternal(delay, info, point, cell, 1);
            if (result != null)
            {
                multilayer.lastDetonationId = info.detonationId;
                onMultiLayerRemoved(delay, info, point, cell, is_neighboor, multilayer);
                this.core.solver.onLayerChanged(config.layerInfo, -1);
            }

            return result;
        }
        return null;
    }

	private LayerDetonationResult detonateLayer(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        // Multi-layer configs take a separate path. Single layers need a positive count here, or
        // nothing happens.
        if (isMultiLayer) return detonateMultiLayer(delay, info, point, cell, is_neighboor);

        var layers = cell.getLayer(rules.layerId);
        if (layers > 0)
        {
            onLayerUnderDetonation(delay, info, point, cell, is_neighboor);

            if (is_neighboor && !allowNeighboorDetonation)
            {
                return null;
            }

			if (noDetonation)
			{
			    return null;
			}

			var result = removeLayerIternal(delay, info, point, cell, 1);
			if (result != null)
			{
                // onLayerRemoved receives the count left after the removal.
                onLayerRemoved(delay, info, point, cell, is_neighboor, cell.getLayer(rules.layerId));
                this.core.solver.onLayerChanged(config.layerInfo, -1);
            }
			return result;
        }
        return null;
    }

	/// <summary>
	/// Removes layers_diff layers without the hooks or the neighbour and noDetonation checks. The
	/// solver is told -layers_diff only when notify_statistics is set.
	/// </summary>
	public virtual void removeLayerSinglePoint(int delay, FigureDetonation info, Point p, Cell cell, 
        int layers_diff, bool notify_statistics)
	{
        if (isMultiLayer) return;

        removeLayerIternal(delay, info, p, cell, layers_diff);
        if (notify_statistics) {
			this.core.solver.onLayerChanged(config.layerInfo, -layers_diff);
		}
    }

    public virtual void addLayerSinglePoint(int delay, FigureDetonation info, Point p, Cell cell,
        int layers_diff, bool removeFruit, bool notify_statistics)
    {
        if (isMultiLayer) return;

        // The add animation, with a positive layerDiff, is queued before the count changes. The
        // fruit is removed before the count changes when removeFruit is set.
        var detonation_info = config.removeTemplate.clone(rules.layerId, layers_diff);
        var action = StateChange.create(config.StateAddLayer, p, config.createDuration, delay, 0, detonation_info);
        info.addAnimationAction(p, action);

        if (removeFruit) {
            standartCombinations.removePointFruit(delay, info, p);
        }

        cell.addLayerQuantity(rules.layerId, layers_diff);
		if (notify_statistics) {
			this.core.solver.onLayerChanged(config.layerInfo, layers_diff);
		}
    }

	/// <summary>
	/// Each point gets its own FigureDetonation with one added layer, sent to animation at once.
	/// </summary>
	public void addLayer(int delay, List<Point> points, bool removeFruit, bool notify_statistics) {
        if (isMultiLayer) return;
        if (points.Count == 0) return;

        foreach (var p in points) {
            var cell = algorithm.table.getCell(p);
            var info = FigureDetonation.createFromPoint(p);
            this.addLayerSinglePoint(delay, info, p, cell, 1, removeFruit, notify_statistics);
            this.core.calculateDetonation.sendToAnimation(info, 0);
        }
    }

    protected virtual void onLayerRemoved(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor, int remaining) { }

    protected virtual void onMultiLayerRemoved(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor, MultiLayer layer) { }

    protected virtual void onLayerUnderDetonation(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor) { }

    protected virtual void onMultiLayerUnderDetonation(int delay, FigureDetonation info, Point point, Cell cell, MultiLayer layer, bool is_neighboor) { }

    /// <summary>
    /// Subclasses can veto a multi-layer removal; the default accepts every one.
    /// </summary>
    protected virtual bool canRemoveMultiLayer(int delay, FigureDetonation info, Point point, Cell cell, MultiLayer layer, bool is_neighboor) {
        return true;
    }

    /// <summary>
    /// Returns null when the layer is not a bottom layer, so callers must expect null. A config
    /// with both flags set appears in both lists.
    /// </summary>
    public override List<LayerDetonationCalculator> getBottomLayersCalculator() {
        if (config.layerInfo.isBottomLayer) {
            var detonations = new List<LayerDetonationCalculator>();
            detonations.Add(new LayerDetonationCalculator(this.detonateLayer));
            return detonations;
        }
        return null;
    }

    public override List<LayerDetonationCalculator> getTopLayersCalculator() {
        if (config.layerInfo.isTopLayer) {
            var detonations = new List<LayerDetonationCalculator>();
            detonations.Add(new LayerDetonationCalculator(this.detonateLayer));
            return detonations;
        }
        return null;
    }
    
    public override int getId()
    {
        return config.extensionId;
    }
}

/// <summary>
/// Holds the rules for one kind of layer, which Cell.updateCellConstrains reads. layerId is
/// assigned by Cell.registerLayer.
/// </summary>
public class LayerInfo
{
	public bool allowFruitBelow = true;
	
	public bool blockMovement;
	public bool blockDetonation;
	public bool allowNeigboorDetonation;
	public bool isTopLayer;
	
	public bool isBottomLayer;

	public int layerId;

	public float solverScoreCreate;
	public float solverScoreRemove;
    
    public bool isMultiLayer = false;
    public bool isMultiLayerTreatedAsSingle = false;
    public bool shouldPropagateDetonation = false;
}

[Serializable]
public class Cell
{
	public bool allowFruitBelow = true;
	
	public bool blockMovement;
	public bool blockDetonation;
	public bool hasTopLayers;
	public bool hasBottomLayers;
  
	public bool fruitSpawn;
	public bool showable;

	public Fruit fruit;
	
	public Dictionary<int, int> activeLayers = new Dictionary<int, int>();
    public Dictionary<int, MultiLayer> activeMultiLayers = new Dictionary<int, MultiLayer>();

    /// <summary>
    /// Layer ids and rules are static and shared by every Cell; ids start at 1 and grow with each
    /// registration.
    /// </summary>
    static int NextLayerId = 1;

	static Dictionary<int, LayerInfo> layerRules = new Dictionary<int, LayerInfo>();
	
	/// <summary>
	/// Each call takes a new id, even for the same LayerInfo, and writes that id into the info.
	/// </summary>
	public static int registerLayer(LayerInfo layer)
	{
		int layerId = NextLayerId;
		NextLayerId++;

		layer.layerId = layerId;

		layerRules[layerId] = layer;
		
		return layerId;
	}
	
	/// <summary>
	/// activeLayers is copied into a new dictionary, so the two cells' counts change independently.
	/// The fruit is cloned; when this cell has no fruit, the target's fruit is left as it was.
	/// </summary>
	public void copyTo(Cell target)
	{
		target.blockMovement = blockMovement;
		target.blockDetonation = blockDetonation;

		target.allowFruitBelow = allowFruitBelow;

		target.hasTopLayers = hasTopLayers;
		target.hasBottomLayers = hasBottomLayers;

		// work-around to make the copy using another copy.
		target.activeLayers = new Dictionary<int, int>(activeLayers);
        target.activeMultiLayers = MultiLayer.cloneDictionary(activeMultiLayers);
		
		target.fruitSpawn = fruitSpawn;
		target.showable = showable;
		
		if (fruit != null)
		{
			target.fruit = fruit.clone();
		}		
	}

	/// <summary>
	/// Recomputes the flags from scratch. An unshowable cell blocks movement, detonation and fruit
	/// below. Otherwise each active layer, single or multi, can only turn a block on, so one
	/// blocking layer is enough. Every active id must be registered in layerRules.
	/// </summary>
	public void updateCellConstrains()
	{
		hasTopLayers = false;
		hasBottomLayers = false;

		if (!showable)
		{
			blockMovement = true;
			blockDetonation = true;
			allowFruitBelow = false;
			return;
		}
		
		blockMovement = false;
		blockDetonation = false;
		allowFruitBelow = true;
		
		if (activeLayers.Count > 0)
		{
			foreach (int id in activeLayers.Keys)
			{
				applyLayerConstraint(layerRules[id]);
			}
		}

        if (activeMultiLayers.Count > 0)
        {
            foreach (int id in activeMultiLayers.Keys)
            {
                applyLayerConstraint(layerRules[id]);
            }
        }
	}
	
	void applyLayerConstraint(LayerInfo info)
	{
		if (info.blockMovement)
		{
			blockMovement = true;
		}

		if (info.blockDetonation)
		{
			blockDetonation = true;
		}
		
		if (!info.allowFruitBelow)
		{
			allowFruitBelow = false;
		}

		if (info.isTopLayer)
		{
			hasTopLayers = true;
		}
		
		if (info.isBottomLayer)
		{
			hasBottomLayers = true;
		}
	}
	
	public static bool canSwipeCell(Cell cell)
	{
		if (cell != null 
		    && cell.fruit != null 
		    && !cell.blockMovement) 
		{
			return true;
		}		
		
		return false;
	}

	public static bool canDetonateCell(Cell cell)
	{
		if (cell != null && cell.showable) 
		{
			return true;
		}		
		
		return false;
	}
	
	/// <summary>
	/// Adds diff to the count, clamps at zero with a warning, drops the entry at zero, then
	/// recomputes the constraints. Count 2 with diff -3 gives -1, which is logged, becomes 0 and
	/// removes the entry.
	/// </summary>
	int updateLayer(int id, int diff)
	{
		int quantity = 0;
		bool was_active = false;

		if (activeLayers.ContainsKey(id))
		{
			was_active = true;
			quantity = activeLayers[id];
		}
		
		quantity += diff;
		
		if (quantity < 0)
		{
			Debug.LogWarning("Subtracting layer which does not exists: " + id);
			quantity = 0;
		}
		
		if (quantity == 0)
		{
			if (was_active)
			{
				activeLayers.Remove(id);
			}
		}
		else
		{
			activeLayers[id] = quantity;
		}
		
		updateCellConstrains();
		return quantity;
	}
	
	public int getLayer(int id)
	{
		if (activeLayers.ContainsKey(id))
		{
			return activeLayers[id];
		}
		
		return 0;
	}

    public MultiLayer getMultiLayer(int id)
    {
        if (activeMultiLayers.ContainsKey(id))
        {
            return activeMultiLayers[id];
        }

        return null;
    }

    public void removeLayer(int id)
    {
        updateLayer(id, -1);
    }

    public void destroyMultiLayer(int id)
    {
        if (activeMultiLayers.ContainsKey(id))
        {
            activeMultiLayers.Remove(id);
            updateCellConstrains();
        }
    }

    /// <summary>
    /// Unlike destroyMultiLayer, this does not recompute the cell's flags.
    /// </summary>
    public void setMultiLayer(int id, MultiLayer layer)
    {
        activeMultiLayers[id] = layer;
    }

    public void removeLayerQuantity(int id, int quantity)
    {
        updateLayer(id, -quantity);
    }

    public void addLayer(int id)
    {
        updateLayer(id, 1);
    }

    public void addLayerQuantity(int id, int quantity)
    {
        updateLayer(id, quantity);
    }

    /// <summary>
    /// Start fruit need an empty, showable cell that allows fruit below; predefined fruit skip the
    /// emptiness check.
    /// </summary>
    public static bool canPlaceStartFruit(Cell cell)
	{
		return canPlaceStartFruitWithBlockingLayer(cell) && cell.fruit == null;
	}

	public static bool canPlacePredefinedFruit(Cell cell)
	{
		return canPlaceStartFruitWithBlockingLayer(cell);
	}
	
	static bool canPlaceStartFruitWithBlockingLayer(Cell cell)
	{
		if (cell == null || !cell.showable)
		{
			return false;
		}
		
		return cell.allowFruitBelow;
	}
	
	/// <summary>
	/// A fruit under a detonation-blocking layer does not count, so getCellColor returns -1 for it.
	/// </summary>
	public static bool hasFruit(Cell cell)
	{
		if (cell != null 
		    && cell.showable 
		    && cell.fruit != null 
		    && !cell.blockDetonation) 
		{
			return true;
		}		
		
		return false;
	}
	
	public static int getCellColor(Cell cell)
	{
		if (hasFruit(cell))
		{
			return Fruit.getColor(cell.fruit);
		}
		
		return -1;
	}
	
	public static bool isDelayedDetonation(Cell cell)
	{
		return hasFruit(cell) && cell.fruit.delayedDetonation != 0;
	}
	
	public static bool canFallDown(Cell cell)
	{
		return ((cell != null && cell.fruitSpawn) || canSwipeCell(cell));
	}
	
	public static bool canFallInto(Cell cell)
	{
		return cell != null && cell.fruit == null && !cell.blockMovement;
	}

	/// <summary>
	/// A null cell does not block and a spawn cell never blocks; otherwise an unshowable or
	/// movement-blocked cell does.
	/// </summary>
	public static bool isBlockingFalling(Cell cell)
	{
		if (cell != null)
		{
			return !(cell.fruitSpawn) && (!cell.showable || cell.blockMovement);
		}
		
		return false;
	}
}
