using UnityEngine;

/// <summary>
/// A very lightweight struct to copy
/// but efficiently betwwen communicated scenes.
/// </summary>
public struct MinMaxBounds {

  public Vector3 min;
  public Vector3 max;

  public MinMaxBounds(Vector3 min, Vector3 max) {
    this.min = min;
    this.max = max;
  }

  /// <summary>
  /// Bounds stores a centre and extents, so min and max are converted when set.
  /// </summary>
  public Bounds GetBounds() {
    return new Bounds {
      min = min,
      max = max
    };
  }
}
