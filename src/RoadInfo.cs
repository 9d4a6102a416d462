/// <summary>
/// Plain data for one road collection: place, star progress and level range.
/// </summary>
public class RoadInfo {
	public int collection_id;
	public string city;
	public string country;
	public int cur_stars;
	public int max_stars;
	public int first_level;
	public int last_level;
}
