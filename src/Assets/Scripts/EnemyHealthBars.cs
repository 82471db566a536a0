/*
 * Manages a fixed pool of slider bars, the children of this object's first child, and shows them
 * over enemy units on demand. The three lists are filled together in Awake and stay index-aligned.
 * ShowEnemyHealthBars pairs the i-th enemy with the i-th bar, reparents the bar to that enemy's
 * tile and sets its fill. UpdateEnemyHealthBars refreshes the fills in the same order.
 * HideEnemyHealthBars returns every bar to this object, resets it to full and hides it. Start
 * hides all bars at launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyHealthBars : MonoBehaviour 
{
	static GameObject myGameObject;
	static Transform myTransform;
	List<UISlider> healthBars = new List<UISlider>();
	List<Transform> healthBarTransforms = new List<Transform>();
	List<GameObject> healthBarGameObject = new List<GameObject>();

	Transform camTransform;

	static EnemyHealthBars staticRef;
	void Awake()
	{
		staticRef = this;
		myGameObject = gameObject;
		myTransform = transform;
		foreach(Transform t in myTransform.GetChild(0))
		{
			healthBarTransforms.Add(t);
			healthBarGameObject.Add(t.gameObject);
			healthBars.Add(t.GetComponent<UISlider>());
		}

		//cache cam
		camTransform = Camera.main.transform;
	}

	// Use this for initialization
	void Start () 
	{
		foreach(GameObject g in healthBarGameObject)
		{
			g.SetActive(false);
		}

	}

	public static EnemyHealthBars Instance()
	{
		return staticRef;
	}

	public void ShowEnemyHealthBars()
	{
		//Reset Transform
		myTransform.position = Vector3.zero;
		myTransform.rotation = Quaternion.identity;
		
		//Activate + ReParent + SetPosition + SetValue
		for(int i=0;i<UnitManager.GetAllEnemyUnits().Count;++i)
		{
			UnitInfo unit = UnitManager.GetAllEnemyUnits()[i];
			healthBarGameObject[i].SetActive(true);
			healthBarTransforms[i].parent = unit.myUnit.GetTile().transform;

			//Set Rotation and position
			healthBarTransforms[i].rotation = camTransform.rotation;
			// The offset is applied in the tile's local space. The rotation is then set to the
			// camera's, and the bar is pushed 10 units back along its own forward axis, which is
			// now the camera's, so it sits toward the camera and in front of the unit.
			healthBarTransforms[i].localPosition = Vector3.zero + new Vector3(0,2.5f,-1);
			healthBarTransforms[i].rotation = camTransform.rotation;
			healthBarTransforms[i].position += healthBarTransforms[i].forward*-10;
			
			//Set Health Value
			healthBars[i].sliderValue = (float)unit.Health.GetValue()/(float)unit.Health.GetBaseValue();
		}
		
	}

	public void HideEnemyHealthBars()
	{
		//ReParent + ReValue + Deactivate
		for(int i=0;i<healthBarGameObject.Count;++i)
		{
			healthBarTransforms[i].parent = myTransform;
			healthBarTransforms[i].rotation = Quaternion.identity;
			healthBarTransforms[i].localPosition = Vector3.zero;
			healthBars[i].sliderValue = 1;
			healthBarGameObject[i].SetActive(false);
		}
	}

	public void UpdateEnemyHealthBars()
	{
		for(int i=0;i<UnitManager.GetAllEnemyUnits().Count;++i)
		{
			UnitInfo unit = UnitManager.GetAllEnemyUnits()[i];
			healthBars[i].sliderValue = (float)unit.Health.GetValue()/(float)unit.Health.GetBaseValue();
		}
	}
}
