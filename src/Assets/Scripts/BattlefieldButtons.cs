// declared for the build; behaviour comes with issue 3
using UnityEngine;

public class BattlefieldButtons : MonoBehaviour
{
	public void OnTutorialMessageBox(bool visible)
	{
	}

	public void OnBattleStateChanged()
	{
	}
}
