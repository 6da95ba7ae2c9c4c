using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so that lists of these can be edited in the inspector.
/// </summary>
[System.Serializable]
public class ClothesByType{
	public GameObject[] Type;
	public bool avaliable;
	public int lvl;
}



public class ClothesManager : MonoBehaviour {

	public static ClothesManager I;
	/// <summary>
	/// Each entry is one group of clothes with its availability and level.
	/// </summary>
	public List < ClothesByType > ListOfClothesByType;

	void Awake () {
		I = this;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
