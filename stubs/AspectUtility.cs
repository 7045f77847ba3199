// Stands in for the outside AspectUtility helper: the largest centred 16:9 area of the screen, and the
// main camera letterboxed to it; written from its callers.
using UnityEngine;

public static class AspectUtility
{
	const float wantedAspect = 16f / 9f;

	public static int screenWidth {
		get { return Mathf.Min(Screen.width, Mathf.RoundToInt(Screen.height * wantedAspect)); }
	}

	public static int screenHeight {
		get { return Mathf.Min(Screen.height, Mathf.RoundToInt(Screen.width / wantedAspect)); }
	}

	public static int xOffset {
		get { return (Screen.width - screenWidth) / 2; }
	}

	public static int yOffset {
		get { return (Screen.height - screenHeight) / 2; }
	}

	public static void SetCamera()
	{
		float w = Screen.width, h = Screen.height;
		Camera.main.rect = new Rect(xOffset / w, yOffset / h, screenWidth / w, screenHeight / h);
	}

	public static void UnsetCamera()
	{
		Camera.main.rect = new Rect(0f, 0f, 1f, 1f);
	}
}
