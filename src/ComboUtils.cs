/**
 * Это класс, который содержит в себе различные хелперские функции, нужные для детонаций комбо.
 */
public class ComboUtils {

	/// <summary>
	/// MaxCoef caps getIterationCoeficient: with the cap at 1, the coefficient can only grow from 0
	/// to 1.
	/// </summary>
	public const int NormalFruitScore = 0;
	
	const int MaxCoef = 1;
	Algorithm algorithm;
	public ShuffleMatch3Core core;
	/// <summary>
	/// Not set by the constructor, so it must be assigned before simpleEraseCell, addCustomFruit or
	/// addRandomFruit run, because all three call through it.
	/// </summary>
	public Default_NormalFruit normalFruit;
	/// <summary>
	/// Task type id looked up once by name in the constructor and passed to every aim-collected
	/// report from simpleEraseCell.
	/// </summary>
	public int Task_AimFruits;

	/// <summary>
	/// Needs the ShuffleMatch3Core extension to be registered on the algorithm and a task type
	/// named "AimFruits" to exist.
	/// </summary>
	public ComboUtils(Algorithm algorithm){
		this.algorithm = algorithm;
		core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
		Task_AimFruits = FeatureManager.Instance.getTaskTypeByName("AimFruits").taskType;
	}


	/// <summary>
	/// Returns the core's current detonation iteration clamped from above only. For example,
	/// iteration 0 gives 0, iteration 1 gives 1 and iteration 4 gives 1.
	/// </summary>
	public int getIterationCoeficient(){
		int level_mod = core.detonation.currentIteration;
		
		if(level_mod > MaxCoef){
			level_mod = MaxCoef;
		}

		return level_mod;
	}

	/// <summary>
	/// Steps run in order: report a coloured fruit as a collected aim, remove it as a normal fruit
	/// while the cell still holds it, clear the cell, then let the detonation calculator process
	/// the point. A colour-0 fruit or an empty cell skips only the aim report. The cell itself is
	/// not null-checked.
	/// </summary>
	public void simpleEraseCell(int delay, FigureDetonation info, Point point){
		Cell cell = algorithm.table.getCell(point);
		Fruit fruit = cell.fruit;
		if(fruit != null && fruit.color != 0) {
			core.aims.onAimIsCollected(delay, info, point, this.Task_AimFruits, fruit.color);
		}
		normalFruit.removePointAsNormalFruit( delay, info, point, cell.fruit, null );
		cell.fruit = null;
		core.calculateDetonation.processFigurePoint( info, point, delay, 0 );
	}

	/// <summary>
	/// Inclusive bounds test on both axes, so begin must not exceed end; the caller normalizes the
	/// line first.
	/// </summary>
	private bool isPointOK(Point test_swipe, Line where, FigureDetonation info) {
		if(test_swipe.x >= where.begin.x && test_swipe.x <= where.end.x && test_swipe.y >= where.begin.y && test_swipe.y <= where.end.y){
			Fruit fruit = algorithm.table.getCell(test_swipe).fruit;
			if(canPlaceFruit(test_swipe, fruit, info)){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Accepts only a present fruit that is not a Line, Bomb or Super and whose point is not
	/// already queued in replaceFruitsDuringDetonation. A new special fruit therefore never lands
	/// on another special or on a claimed cell.
	/// </summary>
	public bool canPlaceFruit(Point probe, Fruit fruit, FigureDetonation info) {
		if( fruit != null && fruit.type != StandartFruitType.Line && fruit.type != StandartFruitType.Bomb && fruit.type != StandartFruitType.Super && !info.replaceFruitsDuringDetonation.ContainsKey(probe) ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tries the swipe's own cell first, then its target cell, then scans outward from the centre,
	/// right before left. mode is applied to the ends and to every candidate, so one x-based scan
	/// serves both orientations. For x from 2 to 6 the centre is 4 and the order is 4, 5, 3, 6, 2.
	/// Returns null if no cell fits.
	/// </summary>
	private PointPtr findEmptySpaceForSpecialFruitHV(Point.Modifier mode, Line where_line, SwipeInfo last_swipe, FigureDetonation info) {
		PointPtr result = null;
		Line where = Line.normalizeLine(where_line);

		Point begin = mode(where.begin);
		Point end = mode(where.end);
		int center = (begin.x + end.x) / 2;

		if(last_swipe != null) {
			if(isPointOK(last_swipe.swipe, where, info)) {
				return new PointPtr(last_swipe.swipe);
			} else if(isPointOK(last_swipe.to, where, info)) {
				return new PointPtr(last_swipe.to);
			}
		}

		//we will spin around the center
		for(int i = 0;i <= center;++i) {
			//right side
			if(center + i <= end.x) {
				Point test_point = mode(new Point(center + i, begin.y));
				Cell cell = algorithm.table.getCell(test_point);
				if(cell != null) {
					Fruit fruit = cell.fruit;
					if(canPlaceFruit(test_point, fruit, info)) {
						return new PointPtr(test_point);
					}
				}
			}

			//the center was already checked
			if(i == 0){
				continue;
			}

			//left side
			if(center - i >= begin.x) {
				Point test_point = mode(new Point(center - i, begin.y));
				Cell cell = algorithm.table.getCell(test_point);
				if(cell != null) {
					Fruit fruit = cell.fruit;
					if(canPlaceFruit(test_point, fruit, info)) {
						return new PointPtr(test_point);
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// A line whose ends share y, including a single point, is searched horizontally; any other
	/// line is searched vertically.
	/// </summary>
	public PointPtr findEmptySpaceForSpecialFruit(Line where, SwipeInfo last_swipe, FigureDetonation info) {
		if(where.begin.y == where.end.y) {
			return findEmptySpaceForSpecialFruitHV(new Point.Modifier(Point.Horizontal), where, last_swipe, info);
		} else {
			return findEmptySpaceForSpecialFruitHV(new Point.Modifier(Point.Vertical), where, last_swipe, info);
		}
	}

	/// <summary>
	/// Colour 0, the colourless value, is excluded, as is any id at or above
	/// FruitColor.DefaultCount.
	/// </summary>
	public bool isColorSupportedForCombos(Fruit f) {
		int color_id = Fruit.getColor(f);
		if(color_id > 0 && color_id < FruitColor.DefaultCount) {
			return true;
		}
		return false;
	}

	public FruitDetonationResult createFruitNormalResult(Fruit f, int delay) {
		return new FruitDetonationResult(f) {
			propagateToNeighboors = true,
			propagateToNeighboorsDelay = delay,
			removeBottomLayer = true
		};
	}

	/// <summary>
	/// A Super gets colour 0 and direction 0 with a fresh algorithm id. A Line is horizontal when
	/// the roll is at least 0.5, otherwise vertical, so each has an even chance. Any other type
	/// gets direction 0 and a colour from fruitSpawn.
	/// </summary>
	Fruit getRandomFruit(int fruit_type) {
		if(fruit_type == StandartFruitType.Super) {
			return new Fruit(algorithm.NextID, 0, fruit_type, 0);
		} else {
			int fruit_direction = 0;
			if(fruit_type == StandartFruitType.Line) {
				float random = UnityEngine.Random.Range(0.0f, 1.0f);
				if(random >= 0.5f) {
					fruit_direction = StandartFruitLineDirection.Horizontal;
				} else {
					fruit_direction = StandartFruitLineDirection.Vertical;
				}
			}
			return core.fruitSpawn.createStandartColorFruit(fruit_type, fruit_direction);
		}
	}

	/// <summary>
	/// Only replaces an existing fruit: on an empty cell nothing is placed. The old fruit is
	/// removed with detonate info naming its replacement before the cell takes the new one.
	/// </summary>
	public void addCustomFruit( Fruit fruit, int delay, FigureDetonation info, Point point, Cell cell ) {
		if( cell.fruit != null ) {
			//Удаляем предыдущий фрукт в клетке. Использовать осторожно — если фрукт считается обязательным для сбора по информации уровня.
			Default_DetonateInfo detonate_info = new Default_DetonateInfo();
			detonate_info.replacementFruit = fruit;
			normalFruit.removePointAsNormalFruit( delay, info, point, cell.fruit, detonate_info );
			cell.fruit = fruit;
		}
	}

	public void addRandomFruit(int fruit_type, int delay, FigureDetonation info, Point point, Cell cell) {
		Fruit f = getRandomFruit(fruit_type);
		if(f != null) {
			addCustomFruit( f, delay, info, point, cell );
		}
	}
}
