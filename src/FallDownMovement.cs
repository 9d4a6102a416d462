/*
 * Holds one fruit's fall: the fruits involved, start, end and new-fruit points, path segments with
 * their timings, the indices of portal segments, and per-point timeframes.
 */
using System.Collections.Generic;

public class FallDownMovement {
  public Fruit moveFruit;

  public Fruit newFruit;

  public Point newFruitPoint;

  public Point finalPoint;

  public Point startPoint;

  public Timeframe fullTime;

  public bool lastDiagonal;

  public List<List<Point>> segments = new List<List<Point>>();

  public List<Timeframe> segmentsTiming = new List<Timeframe>();

  public List<int> portalSegment = new List<int>();

  public Dictionary<Point, Timeframe> pointDelays = new Dictionary<Point, Timeframe>();
}
