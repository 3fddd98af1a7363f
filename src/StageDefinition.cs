using UnityEngine;
using System;

/// <summary>
/// One stage: board size, the "#"-joined piece numbers of the paths and their colours, and the
/// arcade difficulty it was made for.
/// </summary>
[Serializable]
public class StageDefinition {
	public Vector2 stageSize;
	public string challenge;
	public string color;
	public int difficulty;
}
