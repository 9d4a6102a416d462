/*
 * Two small data holders: one pairs an aim part with a slot id, the other pairs an aim part with a
 * quantity change.
 */
using Assets.Scripts.Match3.Features;

public class AimsTaskInfo
{
    public int slotId;
    public AimPart aimPart;

    public AimsTaskInfo(int id, AimPart aimPart = null) {

        slotId          = id;
        this.aimPart    = aimPart;
    }
}

public class AimTaskCollected {

    public AimPart task;
    public int diff;

    public AimTaskCollected(AimPart task, int diff) {

        this.task   = task;
        this.diff   = diff;
    }
}
