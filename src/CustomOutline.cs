using UnityEngine;

/// <summary>
/// Outline effect on a UI text or image: effectColor is the outline colour and glintColor the colour
/// of its glint. Switched off through enabled, or hidden with its object.
/// </summary>
public class CustomOutline : MonoBehaviour {
    public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    public Color glintColor = Color.white;
}
