// declared for the build; behaviour comes with issue 5
using System.Collections;
using UnityEngine;

public class Database
{
	public delegate void BoolCallback(bool value);

	public static bool tryConnection = false;

	public void DownloadDatetime()
	{
	}

	public void StartUpload()
	{
	}

	public static string GetDateTimeNow()
	{
		return string.Empty;
	}

	public static string ConvertData(string[,] data)
	{
		return string.Empty;
	}

	public static WWWForm GetForm(string data, string action)
	{
		return null;
	}

	public static WWW GetWWW(WWWForm form)
	{
		return null;
	}

	// The meaning of the flag comes with issue 5.
	public static IEnumerator ConnectionCoroutine(WWW www, WWWForm form, BoolCallback status, BoolCallback wait, bool option = true)
	{
		yield break;
	}

	public static string NoConnectionLog(string data, string action)
	{
		return string.Empty;
	}
}
