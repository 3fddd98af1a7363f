/*
 * Rotates the object's local Euler angles by speed degrees each frame after a delay. It either
 * spins freely when targetPosition is zero or stops each axis at its target angle. Start turns the
 * starting angles into working values and shifts them by 360 so each axis heads toward its target
 * in the direction of its speed's sign. Update advances and clamps those values and writes them
 * back through Normalize.
 */
using UnityEngine;

public class RotateXYZ : MonoBehaviour {
	
	public Vector3 startingPosition;
	public Vector3 speed;
	/// <summary>
	/// A zero vector means no target, so a real target of all-zero angles can't be expressed.
	/// </summary>
	public Vector3 targetPosition = Vector2.zero;
	
	private float curanglex;
	private float curangley;
	private float curanglez;
	
	private float modx;
	private float mody;
	private float modz;

	private float purex;
	private float purey;
	private float purez;

	/// <summary>
	/// When false the component stays disabled until HandleOnComplete or other code enables it.
	/// </summary>
	public bool enabledAtStartUp = false;

	public float delay;
	public bool ignoreTimescale = false;

	private float start = 0;
	private float end = 0;
	public float tolerance;
	// Use this for initialization
	void Start () {
		
		this.enabled = enabledAtStartUp;

		curanglex = curangley = curanglez = 0;
		
		mody = 0;
		modz = 0;
		modx = 0;

		purex = startingPosition.x;
		purey = startingPosition.y;
		purez = startingPosition.z;

		Vector3 norm = Normalize(new Vector3(purex, purey, purez));
		
		purex = norm.x;
		
		purey = norm.y;
		
		purez = norm.z;
		
		targetPosition = Normalize(targetPosition);


		start = end = Time.realtimeSinceStartup;
		if(startingPosition.x < 0)
		{
			purex += 360;
		}
		// Example with target x 0: a start x of -30 becomes 330 above, and since 330 is past 0
		// with positive speed it drops to -30 and counts up to 0.
		if(MakeItPositive(startingPosition.x) < MakeItPositive(targetPosition.x) && speed.x < 0)
		{
			purex += 360;
		}
		else if(MakeItPositive(startingPosition.x) > MakeItPositive(targetPosition.x) && speed.x > 0)
		{
			purex -= 360;
		}

		if(startingPosition.y < 0)
		{
			purey += 360;
		}
		if(MakeItPositive(startingPosition.y) < MakeItPositive(targetPosition.y) && speed.y < 0)
		{
			purey += 360;
		}
		else if(MakeItPositive(startingPosition.y) > MakeItPositive(targetPosition.y) && speed.y > 0)
		{
			purey -= 360;
		}

		if(startingPosition.z < 0)
		{
			purez += 360;
		}
		if(MakeItPositive(startingPosition.z) < MakeItPositive(targetPosition.z) && speed.z < 0)
		{
			purez += 360;
		}
		else if(MakeItPositive(startingPosition.z) > MakeItPositive(targetPosition.z) && speed.z > 0)
		{
			purez -= 360;
		}
	}
	
	void HandleOnComplete ()
	{
		this.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {

		// Paused frames are skipped unless ignoreTimescale is set, which uses unscaled frame time
		// instead.
		if(!ignoreTimescale && Time.timeScale == 0)
			return;

		if(ignoreTimescale)
		{
			end += GameObjectHelper.Instance.deltaRealTime;
		}
		else
		{
			end += Time.deltaTime;
		}

		if(end - start < delay)
			return;

		// Speed is added once per frame and not scaled by frame time, so the rotation rate follows
		// the frame rate.
		if(targetPosition == Vector3.zero)
		{
			purex += speed.x;
			purey += speed.y;
			purez += speed.z;
		}
		else
		{
			// Each axis moves by speed until it would pass its target, then snaps to it; targets
			// are compared in 0..360.
			if(speed.x > 0)
			{
				purex = ((purex + speed.x) < MakeItPositive(targetPosition.x) ? (purex + speed.x) : MakeItPositive(targetPosition.x));
			}
			else
			{
				purex = ((purex + speed.x) > MakeItPositive(targetPosition.x) ? (purex + speed.x) : MakeItPositive(targetPosition.x));
			}
			if(speed.y > 0)
			{
				purey = ((purey + speed.y) < MakeItPositive(targetPosition.y) ? (purey + speed.y) : MakeItPositive(targetPosition.y));
			}
			else
			{
				purey = ((purey + speed.y) > MakeItPositive(targetPosition.y) ? (purey + speed.y) : MakeItPositive(targetPosition.y));
			}
			if(speed.z > 0)
			{
				purez = ((purez + speed.z) < MakeItPositive(targetPosition.z) ? (purez + speed.z) : MakeItPositive(targetPosition.z));
			}
			else
			{
				purez = ((purez + speed.z) > MakeItPositive(targetPosition.z) ? (purez + speed.z) : MakeItPositive(targetPosition.z));
			}
		}


		Vector3 norm = Normalize(new Vector3(purex, purey, purez));	
		
		transform.localRotation = Quaternion.Euler(norm);
	}

	private float MakeItPositive(float v)
	{
		v = (v < 0 ? (v + 360) : v);
		return v;
	}

	private Vector3 Normalize(Vector3 source)
	{

		// % keeps the sign, so negative angles fall through to the unchanged branch. For x in (90,
		// 270], x is mirrored about 180 and y and z get 180 added, so (120, 10, 0) becomes (60,
		// 190, 180).
		Vector3 source2 = new Vector3(source.x % 360, source.y % 360, source.z % 360);
		Vector3 final;

		final = new Vector3();
		if(source2.x > 0 && source2.x <= 90)
		{
			final.x = source2.x;
			final.y = source2.y;
			final.z = source2.z;
		}
		else if(source2.x > 90 && source2.x <= 180)
		{
			mody = 180;
			modz = 180;

			final.x = (180 - source2.x);
			final.y = source2.y + mody;
			final.z = source2.z + modz;
		}
		else if(source2.x > 180 && source2.x <= 270)
		{
			mody = 180;
			modz = 180;
			final.x = ((360 - (source2.x - 180)));
			final.y = source2.y + mody;
			final.z = source2.z + modz;
		}
		else
		{
			final.x = (source2.x);
			final.y = source2.y;
			final.z = source2.z;
		}

		return final;
	}
	
}
