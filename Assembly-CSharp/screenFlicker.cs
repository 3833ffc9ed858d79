using UnityEngine;

[System.Serializable]
public class screenFlicker : MonoBehaviour {

	public Color initialColor;
	public float flicker;

	/// <summary>
	/// Read once, so each flicker scales the editor tint rather than the previous flicker.
	/// </summary>
	public virtual void Start() {

		// We're interested in defining the initial color here.
		// So, let's grab the hidden _TintColor value from the shader, and set that as our starting color
		// This allows us to adjust the flicker from any initial color, in the Editor
		initialColor = renderer.material.GetColor("_TintColor");
	}

	/// <summary>
	/// Flickers on roughly 30% of frames, since Random.value lies in 0..1. The three-argument Color
	/// sets alpha to 1, so the tint's own alpha is lost.
	/// </summary>
	public virtual void Update() {

		// Sometimes we don't want to flicker, just for a more natural effect
		if (!(Random.value < 0.7f)) {

			// A random value between 0.2f and 1.2f
			flicker = Random.value + 0.2f;

			// We're just gonna go in here heavy handed and set this value.
			// So, we go ahead and set the tint of this material to a new Color
			// with the "flicker" value multiplied by the initialColor
			renderer.material.SetColor("_TintColor", new Color(initialColor.r * flicker, initialColor.g * flicker, initialColor.b * flicker));
		}

	}
}
