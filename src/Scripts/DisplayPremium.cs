/*
 * Mirrors the player's premium currency onto a child label each frame. On request it pulses the
 * label red and larger, then back.
 */
using UnityEngine;
using System.Collections;

public class DisplayPremium : MonoBehaviour {

	public static DisplayPremium instance;
	private UILabel label;
	bool original=true;
	
	void Start () {
		// Assigned in Start, not Awake, so instance stays unset until this object's Start runs.
		instance = this;
		label = this.GetComponentInChildren<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		label.text = PlayerProgress.instance.Premium.ToString();
	}
	
	
	
	public void startHighlight(){
		AudioManager.Play(AudioName.Effects_Impossible);
		// Restarts the pulse rather than stacking it: any running pulse is stopped and original is
		// reset to true first.
		StopAllCoroutines();
		original = true;
		StartCoroutine(HighlightPremium());
	}
	
	/// <summary>
	/// t rises from 0 to 1 in about 0.33 s at any frame rate, waits 0.35 s, then returns to 0. The
	/// pulse ends on a white color and unit scale.
	/// </summary>
	public IEnumerator HighlightPremium(){
		float t = 0f;
		while(original){
			label.color = Color.Lerp(Color.white, Color.red, t);
			transform.localScale = Vector3.Lerp(new Vector3(1,1,1), new Vector3(1.5f,1.5f,1), t);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime*3f;
			if(t >= 1){
				 original = false;
				t = 1f;
			}
		}
		yield return new WaitForSeconds(0.35f);
		while(!original){
			label.color = Color.Lerp(Color.white, Color.red, t);
			transform.localScale = Vector3.Lerp(new Vector3(1,1,1), new Vector3(1.5f,1.5f,1), t);
			yield return new WaitForEndOfFrame();
			t -= Time.deltaTime*3f;
			if(t <= 0){
				 original = true;
				t = 0f;
			}
		}
	}
}
