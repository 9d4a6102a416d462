/*
 * Base component with empty, overridable hooks to start and stop touch tracking.
 */
using UnityEngine;

public class UserInput : MonoBehaviour
{
	public UserInput()
	{
	}

	public virtual void startTrackingTouch()
	{
	}

	public virtual void stopTrackingTouch()
	{
	}
}
