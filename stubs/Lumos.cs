// Stands in for Lumos, an outside analytics service: events are kept here and logged, and nothing is
// sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class Lumos
{
	/// <summary>
	/// Every event recorded since the program started, oldest first.
	/// </summary>
	public static readonly List<KeyValuePair<string, float>> Recorded = new List<KeyValuePair<string, float>>();

	public static void Event(string name, float value)
	{
		Recorded.Add(new KeyValuePair<string, float>(name, value));
		Debug.Log("Lumos event: " + name + " = " + value);
	}
}
