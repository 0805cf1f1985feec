using UnityEngine;

/// <summary>
/// Marks the outline child that Weapone makes over its sprite. The outline itself is drawn by the
/// grade material that Weapone sets on the child's SpriteRenderer.
/// </summary>
public class SpriteOutliner : MonoBehaviour {
}
