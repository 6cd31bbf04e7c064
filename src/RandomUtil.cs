/*
 * Draws random indices from 0 up to, but not including, maxValue. SetRandomIndex redraws until the
 * index is absent from the given set, then adds it there.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomUtil {
	public static int SetRandomIndex(int maxValue, HashSet<int> check) {
		var result = GetRandomIndex(maxValue);

		while (check.Contains(result)) {
			result = GetRandomIndex(maxValue);
		}

		check.Add(result);
		return result;
	}
	
	public static int GetRandomIndex(int maxValue) {
		return Random.Range(0, maxValue);
	}
}
