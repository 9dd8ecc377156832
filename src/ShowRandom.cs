/*
 * At start, shuffles this object's children, activates the first numberOfObjects and destroys the
 * rest.
 */
using System.Linq;
using UnityEngine;

public class ShowRandom : MonoBehaviour {
    public int numberOfObjects = 20;
    private System.Random r = new System.Random();

    void Start() {
        // Ordering by a random key per child shuffles them; with 30 children and the default 20,
        // 20 stay and 10 are destroyed.
        var orderedList = Enumerable.Range(0, transform.childCount).Select(transform.GetChild).OrderBy(x => r.Next());
        int i = 0;
        foreach (var t in orderedList) {
            if (i++ < numberOfObjects) {
                t.gameObject.SetActive(true);
            } else {
                Destroy(t.gameObject);
            }
        }
    }
        

}
