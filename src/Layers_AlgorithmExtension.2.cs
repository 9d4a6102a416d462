using UnityEngine;
using System;
using System.Collections.Generic;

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

    static int NextLayerId = 1;

	static Dictionary<int, LayerInfo> layerRules = new Dictionary<int, LayerInfo>();
	
	public static int registerLayer(LayerInfo layer)
	{
		int layerId = NextLayerId;
		NextLayerId++;

		layer.layerId = layerId;

		layerRules[layerId] = layer;
		
		return layerId;
	}
	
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

	public static bool isBlockingFalling(Cell cell)
	{
		if (cell != null)
		{
			return !(cell.fruitSpawn) && (!cell.showable || cell.blockMovement);
		}
		
		return false;
	}
}
