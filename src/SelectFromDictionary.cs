/*
 * Picks a key at random, weighted by its float value, by walking entries in enumeration order and
 * subtracting weights until one exceeds the draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectFromDictionary<T>
{
	public static T SelectRandomKey(Dictionary<T, float> dictionary)
	{
		float sum = 0;
		foreach (var keyValuePair in dictionary)
		{
			sum += keyValuePair.Value;
		}
		float r = UnityEngine.Random.Range(0, sum);
		var result = dictionary.Keys.GetEnumerator().Current;
		foreach (var keyValuePair in dictionary)
		{
			result = keyValuePair.Key;
			if (keyValuePair.Value > r)
			{
				break;
			}
			else
			{
				r -= keyValuePair.Value;
			}
		}
		return result;
	}
}
