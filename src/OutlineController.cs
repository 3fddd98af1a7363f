using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Pulsing outline for a piece or an obstacle, pooled through SelvilinPoolManager.
/// </summary>
public class OutlineController : MonoBehaviour
{
	public UISprite sprite;
	public TweenAlpha alpha;
	public TweenScale scale;
	public GamePieceController owner;
	public bool loop = true;

	// Use this for initialization
	void Start ()
	{
	}

	public void check()
	{
		if(loop)
		{

			activate(true);
		}
		else
		{
			// Clears the owner's reference before the outline goes back to the pool, so nothing
			// points at a reused object. The name is reset to the one the pool expects for its
			// kind.
			if(owner != null)
			{
				owner.Outline = null;
				name = "Outline";
			}	
			else
			{
				name = "Outline3";
				GameObjectHelper.Instance.OutlineObstacle = null;
			}

			
			SelvilinPoolManager.Despawn(gameObject);
		}
	}

	public void activate(bool toggle)
	{
		alpha.enabled = toggle;
		alpha.ResetToBeginning();
		alpha.PlayForward();
		
		scale.enabled = toggle;
		scale.ResetToBeginning();
		scale.PlayForward();
	}
}
