using UnityEngine;

public class Helpers
{
	public static readonly Helpers instance = new Helpers();

	/// <summary>
	/// Finds the descendant of root with the given name, at any depth.
	/// </summary>
	/// <returns>Its GameObject, or null if root has no such descendant.</returns>
	public GameObject FindRecursively(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child.gameObject;
			GameObject found = FindRecursively(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
