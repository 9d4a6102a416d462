/*
 * Chooses the icon for a level's aims: the "Boss" icon when the list is multitask, otherwise the
 * icon of the first aim part; init puts it into the sprite slot.
 */
using UnityEngine;

public class LevelAimIcon : MonoBehaviour
{
	public UI2DSprite spritePlace;

	public LevelAimIcon()
	{
	}

	public static Sprite getIcon(AimList tasks)
	{
		if (tasks.multitask)
		{
			return GlobalIconStorage.Instance.aimIcons.getIcon("Boss");
		}
		// Indexes the first aim part, so a non-multitask list needs at least one part.
		return GlobalIconStorage.Instance.aimIcons.getIcon(tasks.aimParts[0].getIconName());
	}

	public void init(AimList info)
	{
		this.spritePlace.sprite2D = LevelAimIcon.getIcon(info);
	}
}
