/*
 * Lists the clothing objects that belong to one bear model.
 */
using UnityEngine;

public class BearClothes : MonoBehaviour {

	public GameObject[] clothes;
}
