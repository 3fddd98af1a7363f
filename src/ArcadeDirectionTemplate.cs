/*
 * Holds a direction, a color string, its owning ArcadeTemplate and a priority, with no behavior.
 */
using UnityEngine;

public class ArcadeDirectionTemplate {
	public ArcadeDirection direction;
	public string color;
	public ArcadeTemplate owner;
	public int priority;
}
