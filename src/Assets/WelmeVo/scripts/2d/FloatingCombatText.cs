using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the damage a unit takes, or a text about it, floating up above it for a moment.
/// </summary>
public class FloatingCombatText : Singleton<FloatingCombatText>
{
	public UIFont font;

	const float height = 2.5f;		// above the unit
	const float duration = 1f;		// seconds a text is shown
	const float riseSpeed = 1f;		// units per second

	class CombatText
	{
		public GameObject gameObject;
		public float timeLeft;
	}

	List<CombatText> texts = new List<CombatText>();

	public void ShowDamage(BaseUnit unit, int damage)
	{
		ShowText(unit, damage.ToString(), Color.red);
	}

	public void ShowText(BaseUnit unit, string message, Color color)
	{
		GameObject go = new GameObject("Combat Text");
		go.transform.position = unit.transform.position + Vector3.up * height;
		UILabel label = go.AddComponent<UILabel>();
		label.font = font;
		label.color = color;
		label.text = message;

		CombatText text = new CombatText();
		text.gameObject = go;
		text.timeLeft = duration;
		texts.Add(text);
	}

	void Update()
	{
		for (int i = texts.Count - 1; i >= 0; i--)
		{
			CombatText text = texts[i];
			text.timeLeft -= Time.deltaTime;
			if (text.timeLeft <= 0)
			{
				Destroy(text.gameObject);
				texts.RemoveAt(i);
			}
			else
			{
				text.gameObject.transform.position += Vector3.up * riseSpeed * Time.deltaTime;
			}
		}
	}
}
