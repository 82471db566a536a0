/*
 * Disables a serialized list of box colliders when this mission marker is tapped and its
 * battlefield number is no higher than the player's level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionColliderHandler : MonoBehaviour {
    [SerializeField]
    private List<BoxCollider> deactivate;

	void Start ()
    {
        TouchEventHandler.instance.TouchEvent += OnTouch;	
	}

    void OnTouch(TouchGesture tg)
    {
        if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap)
        {
            // Needs a WorldMap_Battlefield on this object; battlefield 3 passes at player level 3
            // or more.
            if (!ReferenceEquals(deactivate, null) && 
                gameObject.GetComponent<WorldMap_Battlefield>().BattleFieldNumber <= PlayerProgress.instance.Level)
            {
                for (int i = 0; i < deactivate.Count; i++)
                {
                    deactivate[i].enabled = false;
                }
            }
        }
    }
}
