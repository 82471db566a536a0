/*
 * Publishes the last-awakened instance statically so other code can replace the text of its
 * UILabel.
 */
using UnityEngine;

public class ConfirmDescribtion : MonoBehaviour {

	public static ConfirmDescribtion instance;
	private UILabel label;
	
	void Awake(){
		instance = this;
		label = transform.GetComponent<UILabel>();
	}
	
	public void ChangeDescribtion(string describtion){
		label.text = describtion;
	}
}
