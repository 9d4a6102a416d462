/// <summary>
/// Hands out task type ids, with 0 for None and new ids counting up from 1.
/// </summary>
public class TaskType
{
    public const int None = 0;

    static int FreeId = 1;

    public static int getId()
    {
        int res = FreeId;
        FreeId += 1;
        return res;
    }
}
