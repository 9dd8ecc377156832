/*
 * Turns the object every frame, in edit mode too, so its lookAt axis faces a camera while turning
 * only around up: the camera offset is projected onto the plane perpendicular to up in world
 * space, then converted back to parent space.
 */
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class LookAtCamera : MonoBehaviour {

  public Vector3 up = Vector3.up;
  public Vector3 lookAt = Vector3.forward;

  [System.Serializable]
  public class CameraPerLayers {
    public int layer;
    public string cameraTag;
  }

  public CameraPerLayers[] cameraTags;

  public string cameraTag = string.Empty;

  protected Transform camera;

  void Start() {
    // The first entry matching this object's layer wins, else the cameraTag field; an empty tag
    // selects the main camera.
    var cameraTag = cameraTags.Where(cps => cps.layer == gameObject.layer).Select(cps => cps.cameraTag).Concat(new[] { this.cameraTag }).First();
    if (string.IsNullOrEmpty(cameraTag)) {
      camera = Camera.main.transform;
    } else {
      camera = GameObject.FindGameObjectWithTag(cameraTag).transform;
    }
  }

  void LateUpdate() {
    var upNormalized = transform.parent ? transform.parent.TransformVector(up).normalized : up.normalized;

    var localCamera = camera.transform.position - transform.position;
    var dot = Vector3.Dot(upNormalized, localCamera);
    var projectedVector = localCamera - dot * upNormalized;
    var val = transform.parent ? transform.parent.InverseTransformVector(projectedVector) : projectedVector;

    transform.localRotation = Quaternion.FromToRotation(lookAt, val);
  }

}
