// declared for the build; behaviour comes with issue 3
using UnityEngine;

public class BattleFinishedScreen : MonoBehaviour
{
	public static BattleFinishedScreen GetInstance()
	{
		return null;
	}

	public void Show(UnitInfo.Teams winner)
	{
	}
}
