/*
 * Slides its first child with an overshooting ease. Show arms a delay, then sets showing so ratio
 * falls toward 0; UnShow clears showing so ratio climbs toward 1. The static instance holds the
 * last object to run Awake.
 */
using UnityEngine;

public class CharacterInfoShower : MonoBehaviour 
{
	public static CharacterInfoShower instance;
	[SerializeField] Transform posIn;
	[SerializeField] Transform posOut;

	public bool hasBeenShown = false;

	bool show = false;
	bool showing = false;

	Transform myTrans;

	float delay = 0;

	float ratio;
	float t = 0;

	float tension = 2.0f;

	void Awake () 
	{
		instance = this;
		myTrans = transform.GetChild(0).transform;
		
		myTrans.position = posOut.position;
	}

	/// <summary>
	/// Shows this if is not
	/// </summary>
	public void Show(float delay)
	{
		hasBeenShown = true;
		if(ratio>.1f) this.delay = 0.0f;
		else this.delay = delay;

		show = true;
	}

	public void UnShow()
	{
		showing = false;
	}
	// Update is called once per frame
	void Update () 
	{
		if(!showing)
		{
			if(ratio < 1)
			{
				// The step shrinks as ratio grows: a 0.02 s frame adds 0.075 at ratio 0 but only
				// 0.03 at ratio 0.6.
				ratio += (( Time.deltaTime)/(ratio+0.4f)) * 1.5f;
				
				t = ratio * -1.7f;
				// Percent is 1 at ratio 0, which places the child at posIn, and about -7.96 at
				// ratio 1, which places it beyond posOut.
				myTrans.position = OvershootLerp(posOut.position, posIn.position, (t*t * ( ( tension + 1 ) * t + tension ) + 1));
			}
		}else
		if(ratio > 0)
		{
			ratio -= (( Time.deltaTime)/(ratio+0.4f)) * 1.5f;
			
			t = ratio * -1.7f;
			myTrans.position = OvershootLerp(posOut.position, posIn.position, (t*t * ( ( tension + 1 ) * t + tension ) + 1));
		}
		if(show)
		{
			if(delay > 0 )
			{
				delay -= (Time.deltaTime);
			}else
			{
				show = false;
				showing = true;
			}
		}
	}
	
	private Vector3 OvershootLerp( Vector3 start , Vector3 end , float percent )
	{ 
		return ( start + percent * ( end - start ) );
	}
}
