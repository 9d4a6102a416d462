/*
 * init has an empty body, and SolverApi.init calls it.
 */
using UnityEngine;

public class SolverWebGLBridge {

	public static void init()
	{
	}
}
