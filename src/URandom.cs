/*
 * Random helpers for lists and arrays, drawing from UnityEngine.Random like the rest of the game.
 */
using System.Collections.Generic;

public class URandom
{
	/// <summary>
	/// Returns one element picked at random, or default(T) when the list is empty.
	/// </summary>
	public static T getArrayRandomElement<T>(IList<T> list)
	{
		if (list == null || list.Count == 0) {
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void shuffleArray<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
