/// <summary>
/// Declares the delegate signatures through which engine code hands work to handlers: applying
/// boosters at a point, detonation start, steps and finish, move scoring, fruit colors, sounds,
/// sprites and random creation, and per-cell fruit and layer detonation results. It also covers
/// layer textures and swipe combos. Bool returns let a handler report an outcome back to its
/// caller.
/// </summary>
public delegate bool BoosterCallback(Point point, Booster booster_id);

public delegate void DetonationStartCallback(bool user_initated);

public delegate bool DetonationFinishedCallback(bool has_something_detonated);

public delegate float MoveScoreCalculator(SolverMoveStatistics stats);

public delegate ScoreColor GetFruitColor(Fruit fruit);

public delegate void PlaceSpecialFruitsInFigure(FigureDetonation info);

public delegate Fruit RandomFruitCreator(Point p);

public delegate bool DetonationStepCallback(int iteration);

public delegate UnityEngine.AudioClip FruitSound(Fruit fruit);

public delegate TableSprite FruitSpriteCreator(Fruit fruit, Point p, DrawZone zone);

public delegate FruitDetonationResult FruitDetonationCalculator(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor);

public delegate LayerTexture LayerTextureCreator(Point point, int layer_id, int layers);

public delegate LayerDetonationResult LayerDetonationCalculator(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor);

public delegate LayerTexture MultiLayerTextureCreator(Point point, int layer_id, MultiLayer layer);

public delegate bool SwipeComboProcessor(SwipeInfo swipe, bool detonate);
