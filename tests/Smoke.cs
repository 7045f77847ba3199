using UnityEngine;
using Xunit;
public class Smoke {
	[Fact] public void Runs() { Host.Reset(); Host.Load("S", () => new GameObject("A")); Host.Step(); Assert.NotNull(GameObject.Find("A")); }
}
