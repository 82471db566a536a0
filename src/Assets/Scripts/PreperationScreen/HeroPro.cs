// declared for the build; behaviour comes with issue 4
using UnityEngine;

public class HeroPro : MonoBehaviour
{
	public UnitInfo unitInfo;

	public void RestingTimeReset()
	{
	}
}
