/*
 * Fades the alpha of a SpriteRenderer, the material color or the material's _TintColor toward
 * target, keeping the RGB values read in Check. Check reads the color and calls Activate either
 * now or after delay, through Invoke or, when ignoreTimeScale is set, through the real-time DoIt
 * loop. Activate applies the start alpha and runs Go, which steps alpha each frame and raises
 * OnComplete before disabling the component. Update only adds to deltatime for Go while the
 * component is enabled.
 */
using UnityEngine;
using System.Collections;

public class AlphaMasterColor : MonoBehaviour 
{
	
	public enum ColorType
	{
		SpriteRenderer,
		MeshRendererDefault,
		MeshRendererAdditive
	}
	
	public delegate void Complete();
	
	public enum StartAlpha
	{
		Current,
		Custom
	}
	
	public event Complete OnComplete;

	SpriteRenderer spriteRenderer;
	
	public ColorType colorType = ColorType.SpriteRenderer;
	public float speed;
	public float target = 0f;
	Color color;
	float oldA;
	float newA = 999;
	public float delay = 0f;
	public bool ignoreTimeScale = false;
	public StartAlpha startAlpha = StartAlpha.Current;
	public float alpha;
	float starttime;
	float deltatime;
	public int iteration;
	
	void Start()
	{
		if(colorType == ColorType.SpriteRenderer)
		{
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		}
		
		Check();
	}
	
	public void Check()
	{
		// Resetting newA away from target lets Go's loop start again even when a previous run
		// ended on target, for any target other than 999.
		newA = 999;
		if(colorType == ColorType.SpriteRenderer)
		{
			color = spriteRenderer.color;
		}
		else if(colorType == ColorType.MeshRendererDefault)
		{
			color = renderer.material.color;
		}
		else
		{
			color = renderer.material.GetColor("_TintColor");
		}
		
		oldA = color.a;
		
		if(delay == 0)
		{
			Activate();
		}
		else
		{
			if(!ignoreTimeScale)
			{
				Invoke("Activate", delay);
			}
			else
			{
				StartCoroutine("DoIt");
			}
			// Disabled during the wait so that Update stops adding to deltatime; Activate enables
			// it again.
			this.enabled = false;
		}
	}
	
	IEnumerator DoIt()
	{
		float waitTime = delay;
		float startWaitTime = Time.realtimeSinceStartup;
		float endWaitTime = startWaitTime;
		while(endWaitTime - startWaitTime < waitTime)
		{
			endWaitTime = Time.realtimeSinceStartup;
			yield return null;
		}
		Activate();
	}
	
	void Activate()
	{
		this.enabled = true;
		if(startAlpha == StartAlpha.Custom)
		{
			oldA = alpha;
		}
		else
		{
			oldA = color.a;
		}
		Color newColor = new Color(color.r, color.g, color.b, oldA);
		if(colorType == ColorType.SpriteRenderer)
		{
			spriteRenderer.color = newColor;
		}
		else if(colorType == ColorType.MeshRendererDefault)
		{
			renderer.material.color = newColor;
		}
		else
		{
			renderer.material.SetColor("_TintColor", newColor);
		}
		
		StartCoroutine(Go());
	}
	
	void Update()
	{
		deltatime += Time.deltaTime;
	}
	
	IEnumerator Go()
	{
		deltatime = 0;
		starttime = Time.realtimeSinceStartup;
		float lastTime = starttime;
		float currentTime = starttime;
		// Steps are scaled to a 60 fps frame: at speed 5, a 1/30 s frame gives mult 2 and moves
		// alpha by 0.1.
		float t = 1f / 60f;
		float mult = 1f;
		// Min and Max clamp to target, so newA lands on it exactly and the loop ends. When alpha
		// starts away from target, speed must be positive for the loop to finish.
		while(newA != target)
		{
			iteration++;
			if(ignoreTimeScale)
			{
				currentTime = Time.realtimeSinceStartup - lastTime;
				lastTime = Time.realtimeSinceStartup;
				mult = currentTime / t;
			}
			else
			{
				mult = deltatime / t;
				deltatime = 0;
			}
			
			if(target < oldA)
			{
				newA = Mathf.Max(target, oldA - (speed * mult / 100));
			}
			else if(target > oldA)
			{
				newA = Mathf.Min(target, oldA + (speed * mult / 100));
			}
			else
			{
				newA = oldA;
			}
			
			Color newColor = new Color(color.r, color.g, color.b, newA);
			if(colorType == ColorType.SpriteRenderer)
			{
				spriteRenderer.color = newColor;
			}
			else if(colorType == ColorType.MeshRendererDefault)
			{
				renderer.material.color = newColor;
			}
			else 
			{
				renderer.material.SetColor("_TintColor", newColor);
			}
			oldA = newA;
			yield return null;
		}
		
		if(OnComplete != null)
		{
			OnComplete();
		}
		this.enabled = false;
	}
	
}
