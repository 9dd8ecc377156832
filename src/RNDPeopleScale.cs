/*
 * Spawns a random person prefab under a random placeholder every rndTime seconds, starting at
 * once, gives it the animator controller matching its tag and removes it after 40 seconds.
 */
using UnityEngine;

public class RNDPeopleScale: MonoBehaviour {
    
    [SerializeField]
    Object[] prefabPeople;
    [Space(10)]
    [SerializeField]
    GameObject[] placeFolderPeopleScale;
    [Space(10)]
    [SerializeField]
    RuntimeAnimatorController peopleUomo, peopleDonna;
    [Space(10)]
    [SerializeField]
    int rndTime;
  
    void Start() {
        InvokeRepeating("RndItems", 0f, rndTime);
    }

    void RndItems() {
        // Integer Random.Range excludes the maximum, so with 3 prefabs the index is 0, 1 or 2.
        var rndPrefabsPeople = Random.Range(0, prefabPeople.Length);
        var rndPlaceFolderPeopleScale = Random.Range(0, placeFolderPeopleScale.Length);

        GameObject obj = Instantiate(prefabPeople[rndPrefabsPeople], placeFolderPeopleScale[rndPlaceFolderPeopleScale].transform) as GameObject;

        obj.AddComponent<PeopleTriggerScale>();
        // A kinematic Rigidbody lets the figure raise trigger and collision events without physics
        // moving it.
        obj.AddComponent<Rigidbody>();
        obj.GetComponent<Rigidbody>().isKinematic = true;

        // Anything not tagged Uomo gets the peopleDonna controller.
        if (obj.gameObject.CompareTag("Uomo")) {
            obj.GetComponent<Animator>().runtimeAnimatorController = peopleUomo;
        } else {
            obj.GetComponent<Animator>().runtimeAnimatorController = peopleDonna;
        }
        
        Destroy(obj, 40);
    }
}
