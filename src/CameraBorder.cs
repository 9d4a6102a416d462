/*
 * Holds a camera border type and the first day it applies.
 */
using UnityEngine;

public class CameraBorder : MonoBehaviour
{
    public IsoInput.CameraBorder BorderType;
 	public int minDay = 0;
	void Start ()
    {
    }
}
