/*
 * Abstract Unity component that shows, hides and locates aim slots and gives the score panel's
 * position.
 */
using UnityEngine;

public abstract class AimPanelProtocol : MonoBehaviour
{
    public abstract void showAim(int id, AimPart task);

    public abstract void hideAim(int id);

    public abstract Vector3 getAimPosition(int id);

    public abstract Vector3 getScorePosition();
}
