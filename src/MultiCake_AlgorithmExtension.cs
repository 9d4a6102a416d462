/// <summary>
/// When a cake's layer count reaches 0, detonates the 12 cells that ring the 2x2 block spanning
/// point to point+(1,-1). Each is passed to processFigurePoint with the same delay and a Score
/// reward.
/// </summary>
public class MultiCake_AlgorithmExtension : Layers_AlgorithmExtension
{
	public MultiCake_AlgorithmExtension(StandartLayers.Config config) : base(config)
	{
	}

	static Point[] CakeDetonate = new Point[]
	{
		new Point(-1,1),new Point(0,1),new Point(1,1),new Point(2,1),
		new Point(-1,0), new Point(2,0),
		new Point(-1,-1), new Point(2,-1),
		new Point(-1,-2),new Point(0,-2),new Point(1,-2),new Point(2,-2)
	};

	protected override void onMultiLayerRemoved(int delay, FigureDetonation info, Point point, Cell cell,
		bool is_neighboor, MultiLayer layer)
	{
		if (layer.layers == 0) {
			foreach (Point p in CakeDetonate) {
				Point p2 = new Point(point.x + p.x, point.y + p.y);
				core.calculateDetonation.processFigurePoint(info, p2, delay, StandartRewardTypes.Score);
			}
		}
	}
}
