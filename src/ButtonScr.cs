using UnityEngine;

/// <summary>
/// Holds no logic yet.
/// </summary>
public class ButtonScr : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
	
	}

	void Start ()
	{
	
	}
}
