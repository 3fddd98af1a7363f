/*
 * Holds one achievement's service id, names, goal text and unlocked flag (1 means unlocked).
 */
using UnityEngine;

public class AchievementModel {
	public string id;
	public string name;
	public string realName;
	public string description;
	public int unlocked;
}
