/*
 * Central registry for game features and task types. addFeature initialises each feature, merges
 * its colour, fruit, line-direction and task-tag tables and level readers into shared collections,
 * and indexes the feature by id when it has one. Task types get numeric ids from TaskType.getId
 * and are looked up by name or id. The orders and boss infos are kept aside with type 0 and never
 * enter those tables.
 */
using System;
using System.Collections.Generic;
using Ticker;

public class FeatureManager
{
	#region TaskNames
	public const string OrdersTaskName = "Orders";
	public const string BossTaskName = "Boss";
	#endregion
	
	private List<Feature> _features = new List<Feature>();
	private List<LevelReader> _levelReader = new List<LevelReader>();
	//названия цветов
	public StringToInt colorMapping = new StringToInt();
	//названия фруктов
	public StringToInt fruitTypeMapping = new StringToInt();
	//Направление линии фита
	public StringToInt fruitLineDirectionMapping = new StringToInt();
	//Теги взятия очков
	public StringToInt aimTaskTagMapping = new StringToInt();

	//Всё что касается заказов и зон
	private Dictionary<string, AimInfo> taskTypes = new Dictionary<string, AimInfo>();
	private Dictionary<int, AimInfo> taskTypesId = new Dictionary<int, AimInfo>();

	//Зарегестрированные фичи по айдишнику
	private Dictionary<string, Feature> featuresIds = new Dictionary<string, Feature>();
	//Всегда присутствующие зоны и заказы
	public AimInfo ordersTasksAimInfo;
	public AimInfo bossTasksAimInfo;

	private static FeatureManager instance;
	
	public FeatureManager ()
	{
	}
	/**
	 * Вызывается при добавлении в менеджер новой фичи
	 */
	public void addFeature(Feature feature){
		// init runs before the maps are read, so a feature can fill them there. Because
		// StringToInt keeps the first value, earlier features win key clashes.
		_features.Add(feature);
		feature.init();
		colorMapping.addDictionary(feature.getColorsMap());
		fruitTypeMapping.addDictionary(feature.getFruitTypeMap());
		fruitLineDirectionMapping.addDictionary(feature.getFruitLineDirectionMap());
		aimTaskTagMapping.addDictionary(feature.getAimTaskTagsMap());
		Algorithm.appendList<LevelReader>(_levelReader, feature.getLevelReaders);
		string id = feature.getId ();
		if (id != null) {
			featuresIds [id] = feature;
		}
	}
	//Для ручного управления фичами нужно сделать это
	public void enableFeature(LevelInfo self, string feature_id){
		// Throws KeyNotFoundException when no feature registered that id, including features whose
		// id was null.
		featuresIds[feature_id].enableFeature(self);
	}
	
	public List<LevelReader> getLevelReaders(){
		// Returns the live list, so changes a caller makes affect the manager.
		return _levelReader;
	}

	public List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
	{
		List<AlgorithmExtension> result = new List<AlgorithmExtension>();
		foreach(Feature feature in _features)
		{
			List<AlgorithmExtension> extensions = feature.getAlgorithmExtensions(level);
			// Features returning null add nothing.
			if(extensions != null) result.AddRange(extensions);
		}
		return result;
	}
	
	public void registerTaskType(AimInfo info)
	{
		string name = info.taskTypeName;
		// A duplicate name throws before anything changes, so a type never receives two ids.
		if(taskTypes.ContainsKey(name)) throw new Exception("TaskType already registered="+name);
		taskTypes[name] = info;
		info.taskType = TaskType.getId();
		taskTypesId[info.taskType] = info;
	}
	
	public void registerOrdersTaskInfo(AimInfo info)
	{
		info.taskTypeName = FeatureManager.OrdersTaskName;
		// Type 0 and not stored in taskTypes, so getTaskTypeByName can't find the orders or boss
		// info.
		info.taskType = 0;
		this.ordersTasksAimInfo = info;
	}
	
	public void registerBossTaskInfo(AimInfo info)
	{
		info.taskTypeName = FeatureManager.BossTaskName;
		info.taskType = 0;
		this.bossTasksAimInfo = info;
	}
	
	public AimInfo getTaskTypeByName(string name)
	{
		if(!taskTypes.ContainsKey(name))
		{
			UnityEngine.Debug.LogError("No task info="+name);
			return null;
		}
		return taskTypes[name];
	}
	
	public AimInfo getTaskTypeById(int id)
	{
		// Unknown ids throw KeyNotFoundException, unlike the name lookup, which logs and returns
		// null.
		return taskTypesId[id];
	}
	
	public static FeatureManager Instance
	{
		get
		{
			if(instance == null) {
				instance = new FeatureManager();
			}
			return instance;
		}
	}
}
