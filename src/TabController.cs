/*
 * Moves a glow sprite under the selected tab and shows only that tab's content object. Tabs are
 * numbered from 1, and width and height are read from this object's sprite in Start, so SelectTab
 * needs Start to have run first.
 */
using UnityEngine;

public class TabController : MonoBehaviour {
	
	private int width;
	private int height;
	public UISprite Glow;
	public int tabCount;
	
	public GameObject[] tabContent;
	
	// Use this for initialization
	void Start () {
		width = GetComponent<UISprite>().width;
		height = GetComponent<UISprite>().height;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SelectTab(int i)
	{
		// The first and last tabs keep the glow at full size but fill only 1/tabCount of it
		// horizontally. The last tab sets invert, so the fill covers the right-hand slice instead
		// of the left.
		if (i == 1)
		{
			Glow.transform.localPosition = Vector3.zero;
			Glow.fillDirection = UISprite.FillDirection.Horizontal;
			Glow.fillAmount = 1f/tabCount;
			Glow.invert = false;
			Glow.type = UISprite.Type.Filled;
			Glow.SetDimensions(width,height);
		}
		else if (i == tabCount)
		{
			Glow.transform.localPosition = Vector3.zero;
			Glow.fillDirection = UISprite.FillDirection.Horizontal;
			Glow.fillAmount = 1f/tabCount;
			Glow.invert = true;
			Glow.type = UISprite.Type.Filled;
			Glow.SetDimensions(width,height);
		}
		else
		{
			// Centres the glow on tab i. For example, with width 600, tabCount 3 and i 2, the
			// position is floor((2-0.5-1.5)*600/3) = 0.
			Glow.transform.localPosition = new Vector3(Mathf.FloorToInt((i-0.5f-tabCount/2f)*width/tabCount), 0, 0);
			// The glow ends up as a Simple sprite shrunk to one tab's width, floored, instead of a
			// partly filled full-width one.
			Glow.type = UISprite.Type.Filled; Glow.type = UISprite.Type.Simple;
			Glow.SetDimensions(Mathf.FloorToInt(width/tabCount),height);
		}
		
		// Content index i-1 is shown and every other one is hidden, so an i outside
		// 1..tabContent.Length hides all content.
		for (int j = 0; j < tabContent.Length; j++)
		{
			if (j == i-1)
			{
				tabContent[j].SetActive(true);
			}
			else
			{
				tabContent[j].SetActive(false);
			}
		}
	}
}
