/// <summary>
/// Hands out state ids within a zone: each instance takes the next zone number, and its tags and
/// states count up from 1 separately.
/// </summary>
public class StateId
{
    static int NextId = 1;
    public int zone;

    int nextTag = 1;
    int nextState = 1;

    StateId(int zone)
    {
        this.zone = zone;
    }


    public int createTag()
    {
        int res = this.nextTag;
        this.nextTag += 1;
        return res;
    }

    public int createState(int tag)
    {
        int res = this.nextState;
        this.nextState += 1;
        // Zone 2, tag 3 and state 5 give 20305.
        return this.zone * 10000 + tag * 100 + res;
    }

    public static StateId create()
    {
        int zone_id = NextId;
        NextId += 1;
        return new StateId(zone_id);
    }
}
