using UnityEngine;


/// <summary>
/// Serializable container of five integer arrays, with no behaviour of its own.
/// </summary>
[System.SerializableAttribute]
public class AdSetting {
	public int[] p1;
	public int[] p2;
	public int[] t;
	public int[] f;
	public int[] o;
}
