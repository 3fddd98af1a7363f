/*
 * Models a grid cell that keeps movement entries, can lock entries so they cannot be used, and can
 * later release them. PrisonDirection takes the entry pointing back along a given direction out of
 * availableMovement. It stamps that entry with the current preparation colour and this cell's
 * order. For diagonals it does the same to two neighbouring cells. All locked entries are recorded
 * in this cell's prisonedMovement. Reset releases the lowest-priority group of the current colour
 * and advances order. TraverseMaxOrder picks a free entry leading to the highest-order neighbour.
 * All of these share ArcadeGenerator.Instance's ArcadeList, ColorList and currentPrepare.
 */
using UnityEngine;

using System.Linq;
using System.Collections.Generic;

#region Template

/// <summary>
/// The cell's own index in ArcadeGenerator.Instance.ArcadeList is taken to be badge: every
/// neighbour lookup adds an offset to it.
/// </summary>
[System.Serializable]
public class ArcadeTemplate
{
	/// <summary>
	/// Cleared only by Reset, once order reaches exactly 10.
	/// </summary>
	public bool isPioneer;
	public int badge;
	/// <summary>
	/// Stamped as priority on every entry this cell locks, read by other cells in TraverseMaxOrder,
	/// and raised by one on each Reset.
	/// </summary>
	public int order;
	public List<ArcadeDirectionTemplate> availableMovement;
	/// <summary>
	/// May hold entries whose owner is a neighbouring cell; owner says which availableMovement list
	/// Reset returns each one to.
	/// </summary>
	public List<ArcadeDirectionTemplate> prisonedMovement;

	public ArcadeTemplate ()
	{
		this.availableMovement = new List<ArcadeDirectionTemplate> ();
		this.prisonedMovement = new List<ArcadeDirectionTemplate> ();
	}

	/// <summary>
	/// Locks the entry opposite to dir.direction, for example Left locks this cell's Right entry.
	/// If that entry is already gone, that step does nothing.
	/// </summary>
	public void PrisonDirection (ArcadeDirectionTemplate dir)
	{
		int index;
		switch (dir.direction) {
		case ArcadeDirection.Top:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.Bottom);
			if (index != -1) {
					
				// The colour is what Reset matches on later, so currentPrepare must still select
				// the same colour when the release happens.
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				// Priority records this cell's order at lock time; Reset releases the smallest
				// non-zero priority first, so earlier locks come back before later ones.
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.Bottom:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.Top);
			if (index != -1) {
					
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.Left:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.Right);
			if (index != -1) {
					
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.Right:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.Left);
			if (index != -1) {
					
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			break;
		// Diagonal cases also lock one crossing entry in each of two neighbours: the cells at
		// badge±1 and badge±stageSize.x in ArcadeList. Those indices must exist.
		case ArcadeDirection.TopLeft:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomRight);
			if (index != -1) {
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			var temp = ArcadeGenerator.Instance.ArcadeList [this.badge + 1];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomLeft);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				// Owner is the neighbour, not this cell, so Reset puts the entry back into the
				// neighbour's list even though this cell's prisonedMovement holds it.
				temp.availableMovement [index].owner = temp;
				// This cell's order, not the neighbour's, so the whole group from one call shares
				// a single priority and is released together.
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			// stageSize.x is truncated to int before it is used as an index offset.
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge + (int)ArcadeGenerator.Instance.stageSize.x];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopRight);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.TopRight:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomLeft);
			if (index != -1) {
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			// Mirror of TopLeft: the side neighbour is at badge - 1 instead of badge + 1.
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge - 1];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomRight);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge + (int)ArcadeGenerator.Instance.stageSize.x];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopLeft);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.BottomLeft:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopRight);
			if (index != -1) {
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge + 1];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopLeft);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			// Bottom diagonals use the neighbour stageSize.x positions earlier in the list instead
			// of later.
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge - (int)ArcadeGenerator.Instance.stageSize.x];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomRight);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			break;
		case ArcadeDirection.BottomRight:
			index = this.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopLeft);
			if (index != -1) {
				this.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				this.availableMovement [index].owner = this;
				this.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (this.availableMovement [index]);
				this.availableMovement.RemoveAt (index);
			}
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge - 1];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.TopRight);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			temp = ArcadeGenerator.Instance.ArcadeList [this.badge - (int)ArcadeGenerator.Instance.stageSize.x];
			index = temp.availableMovement.FindIndex (x => x.direction == ArcadeDirection.BottomLeft);
			if (index != -1) {
				temp.availableMovement [index].color = ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare];
				temp.availableMovement [index].owner = temp;
				temp.availableMovement [index].priority = this.order;
				this.prisonedMovement.Add (temp.availableMovement [index]);
				temp.availableMovement.RemoveAt (index);
			}
			break;
		}
	}

	/// <summary>
	/// Returns an index into availableMovement, not an order value. It looks up the cell each entry
	/// leads to and keeps the indices whose cell has the largest order.
	/// </summary>
	public int TraverseMaxOrder ()
	{
		List<int> possibleIndex = new List<int> ();
		// Starting at 0 means neighbours with order 0 count as ties. If availableMovement is empty
		// or every order is negative, possibleIndex stays empty and the final indexing throws.
		int MaxOrder = 0;
		int tempValue = 0;
		for (int i = 0, j = this.availableMovement.Count; i < j; i++) {
			// The target cell is badge plus the ArcadeList offset that DirectionToInt gives for
			// the entry.
			tempValue = ArcadeGenerator.Instance.ArcadeList [this.badge + ArcadeGenerator.Instance.DirectionToInt (this.availableMovement [i])].order;
			if (tempValue > MaxOrder) {
				possibleIndex.Clear ();
				possibleIndex.Add (i);
				MaxOrder = tempValue;
			} else if (tempValue == MaxOrder) {
				possibleIndex.Add (i);
			}
		}

		// Ties are broken uniformly at random; the int Random.Range excludes its upper bound.
		// Example: target orders 3, 5, 5 give possibleIndex [1, 2], so 1 or 2 is returned.
		return possibleIndex [Random.Range (0, possibleIndex.Count)];
	}

	/// <summary>
	/// Each call releases only one priority group of the current colour, then increments order
	/// whether or not anything was released.
	/// </summary>
	public void Reset ()
	{
		int temp = 0;
		// 99 acts as a "nothing found" sentinel, so priorities of 99 or above are never released.
		int min = 99;

		for (int i = 0, j = this.prisonedMovement.Count; i < j; i++) {
			// Priority 0 marks an entry already released, so it is ignored.
			if (this.prisonedMovement [i].color == ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare] && this.prisonedMovement [i].priority != 0) {
				temp = this.prisonedMovement [i].priority;
				if (temp < min) {
					min = temp;
				}
			}
		}
		if (min != 99) {
			string str = string.Empty;
			for (int i = 0, j = this.prisonedMovement.Count; i < j; i++) {
				ArcadeDirectionTemplate dir = this.prisonedMovement [i];
				if (this.prisonedMovement [i].priority == min && this.prisonedMovement [i].color == ArcadeGenerator.Instance.ColorList [ArcadeGenerator.Instance.currentPrepare]) {
					// Priority is cleared before the entry goes back so it cannot match a later
					// Reset.
					dir.priority = 0;
					ArcadeTemplate temp2 = dir.owner;
					temp2.availableMovement.Add (dir);
					str += temp2.badge + "->" + (temp2.badge + ArcadeGenerator.Instance.DirectionToInt (dir)) + " , ";
				}
			}
			// Entries are removed only after the loop above has finished, because removing while
			// iterating would shift the indices that loop uses. The released ones are those now
			// back in their owner's availableMovement.
			this.prisonedMovement.RemoveAll (x => x.owner.availableMovement.Contains (x));
		}

		// Order rises even when nothing was freed, so entries locked after this call get a higher
		// priority than earlier ones.
		this.order++;
		// The equality test fires only on the step from 9 to 10; later calls leave isPioneer as it
		// is.
		if (this.order == 10) {
			this.isPioneer = false;
		}
	}
}

#endregion
