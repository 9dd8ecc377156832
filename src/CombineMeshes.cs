/*
 * Merges the meshes of this object and its active children into one new mesh on its own MeshFilter
 * when it wakes, and hides every source object.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class CombineMeshes : MonoBehaviour
{
    private void Awake()
    {
        // The search includes this object's own filter and skips inactive children; filters
        // without a mesh are dropped here.
        var filters = GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null).ToArray();

        var combine = new CombineInstance[filters.Length];
        for (int i = 0; i < filters.Length; i++)
        {
            if (filters[i].sharedMesh == null)
            {
                continue;
            }

            combine[i].mesh = filters[i].sharedMesh;
            // World matrices are baked into the vertices, which is why the object's position and
            // rotation are reset below; otherwise the mesh would be offset twice.
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            filters[i].gameObject.SetActive(false);
        }

        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        // Submeshes are merged into one, so the result has a single material slot.
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true, true);
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        // Its own filter may have been among the hidden sources; the combined mesh shows on it.
        gameObject.SetActive(true);
    }
}
