/*
 * Shows timed two-line subtitles for a passage fetched from LocalizationManager by id. PlayPassage
 * clears any current passage and starts a clock. Update moves to the next Segment child once the
 * current end time passes, reading its start and end times and its A and B lines, and calls Stop
 * when no segment is left. OnGUI draws the backdrop and lines only while elapsed time is inside
 * the current segment and the level is not paused.
 */
using UnityEngine;

public class SubtitleManager : SingletonMonoBehaviour<SubtitleManager> {
	#region
	public GUISkin guiSkin;
	public string guiStyle = "SubtitleLine";
	public Texture2D backdrop;
	public bool subtitlesEnabled = true;
	XmlNode currentNode;
	
	string[] lines = new string[2];
	bool isShowing;
	float passageStartTime;
	float passageElapsedTime;
	float segmentStartTime;
	float segmentEndTime;
	int currentSegment;
	#endregion
	void Start() {
	}
	
	void Update() {
		if (isShowing) {
			passageElapsedTime = Time.time - passageStartTime;
			// After PlayPassage, currentSegment is -1 and segmentEndTime is 0, so the first Update
			// moves to segment 0.
			if (passageElapsedTime > segmentEndTime) {
				currentSegment++;
				lines[0] = string.Empty;
				lines[1] = string.Empty;
				bool foundSegment = false;
				int i = 0;
				var list = currentNode.GetChildrenByName("Segment");
				foreach (var nd in list) {
					// Times are parsed for every segment up to the current one, so the last pair
					// parsed belongs to the current segment.
					segmentStartTime = float.Parse(nd.Attributes["start"]);
					segmentEndTime = float.Parse(nd.Attributes["end"]);
					if (i == currentSegment) {
						var a = nd.GetChildByName("A");
						var b = nd.GetChildByName("B");
						if (a != null) lines[0] = a.Text;
						if (b != null) lines[1] = b.Text;
						foundSegment = true;
						break;
					}
					i++;
				}
				if (!foundSegment) Stop();
			}
		}
	}
				
	public void PlayPassage(string id) {
		Stop();
		currentNode = LocalizationManager.GetNode(id);
		if (currentNode != null) {
			isShowing = true;
			passageStartTime = Time.time;
			currentSegment = -1;
		} else {
			Debug.LogWarning("Missing subtitle passage: " + id);
		}
	}
	
	public void Stop() {
		currentNode = null;
		isShowing = false;
		passageStartTime = 0f;
		passageElapsedTime = 0f;
		segmentStartTime = 0f;
		segmentEndTime = 0f;
	}
	
	void OnGUI() {
		// The comparisons are strict, and Stop zeroes both times, so nothing is drawn in gaps
		// between segments or after a passage ends.
		if (subtitlesEnabled && segmentStartTime < passageElapsedTime && passageElapsedTime < segmentEndTime) {
			if (!LevelGameManager.HasInstance || !LevelGameManager.Instance.Paused) {
				GUI.skin = guiSkin;
				GUIStyle guiSt = GUI.skin.GetStyle(guiStyle);
				int xOffset = AspectUtility.xOffset;
				int yOffset = AspectUtility.yOffset;
				int backWidth = backdrop.width;
				int backHeight = backdrop.height;
				GUI.Box(
					new Rect(
					    xOffset + (AspectUtility.screenWidth/2 - backWidth/2),
						yOffset + (AspectUtility.screenHeight - backHeight + 5),
						backWidth,
						backHeight
					),
					backdrop,
					GUIStyle.none
				);
				GUI.color = Color.white;				
				// Line B is drawn 52 px above the bottom and line A 87 px above it, so A sits
				// above B; an empty line is skipped.
				if (lines[1] != string.Empty) {
					Vector2 size = new Vector2(AspectUtility.screenWidth, 16f);
					Rect pos = new Rect(
						xOffset + (AspectUtility.screenWidth/2f - size.x/2f),
						yOffset + (AspectUtility.screenHeight - 52),
						size.x,
						guiSt.fontSize
					);
					GUI.Label(pos, lines[1], guiStyle);
				}
				if (lines[0] != string.Empty) {
					Vector2 size = new Vector2(AspectUtility.screenWidth, 16f);
					Rect pos = new Rect(
						xOffset + (AspectUtility.screenWidth/2f - size.x/2f),
						yOffset + (AspectUtility.screenHeight - 87),
						size.x,
						guiSt.fontSize
					);
					GUI.Label(pos, lines[0], guiStyle);
				}
			}
		}
	}
}
