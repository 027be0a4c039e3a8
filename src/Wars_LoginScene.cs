using UnityEngine;

public class Wars_LoginScene : MonoBehaviour {
	/// <summary>
	/// A name may hold only letters, digits and '_', and may not be empty.
	/// </summary>
	public static bool CheckName(string name)
	{
		if(string.IsNullOrEmpty(name))
		{ return false; }
		foreach(char c in name)
		{
			if((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '_')
			{ continue; }
			return false;
		}
		return true;
	}
}
