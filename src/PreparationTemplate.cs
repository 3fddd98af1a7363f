/*
 * Serializable data holding an int numPiece and an int list named challenge.
 */
using UnityEngine;
using System.Collections.Generic;

#region Template

[System.Serializable]
public class PreparationTemplate
{
	public int numPiece;
	public List<int> challenge;
}

#endregion
