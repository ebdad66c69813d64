using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints a selectable option: its images grey while not selected, white when selected.
/// </summary>
public class SelectableTint : MonoBehaviour {

	public void UpdateSelected(bool notSelected) {
		foreach (var image in GetComponentsInChildren<Image>()) {
			var color = image.color;
			color.r = color.g = color.b = notSelected ? 0.5f : 1f;
			image.color = color;
		}
	}
}
