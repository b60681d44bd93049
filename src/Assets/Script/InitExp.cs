/*
 * On each left click, spawns expPrefab seven units along the camera ray through the cursor.
 */
using UnityEngine;

[System.Serializable]
public class InitExp : MonoBehaviour {

	public Transform expPrefab;

	public void Update() {
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay ( Input.mousePosition );
			Instantiate(expPrefab, ray.origin + ray.direction*7, Quaternion.identity);
		}
	}
}
