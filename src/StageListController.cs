using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a list of stages: the classic stage list, the arcade pools and the frenzy list.
/// </summary>
public class StageListController : MonoBehaviour {
	public List<StageDefinition> stageDefinition;
}
