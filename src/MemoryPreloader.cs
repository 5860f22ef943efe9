/*
 * Instantiates each assigned prefab once in Awake and destroys the copy right away.
 */
using UnityEngine;

public class MemoryPreloader : MonoBehaviour {

    public GameObject[]  preloadPrefabs;

	  void Awake() {
		    foreach (GameObject prefab in preloadPrefabs) {
			      GameObject tmp = Object.Instantiate(prefab);
			      Object.Destroy(tmp);
		    }
	}
}
