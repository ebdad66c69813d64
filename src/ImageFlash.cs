using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI image laid over a counter (coins, hearts) that flashes when the counter changes: it shows at
/// full opacity and fades out in half a second. At rest it is transparent.
/// </summary>
public class ImageFlash : MonoBehaviour {
	private Coroutine flash;

	public void StartFliash() {
		// A new flash starts the fade over.
		if (flash != null) {
			StopCoroutine(flash);
		}
		flash = StartCoroutine(Flash());
	}

	private IEnumerator Flash() {
		var image = GetComponent<Image>();
		var color = image.color;
		for (var alpha = 1f; alpha > 0; alpha -= Time.deltaTime * 2) {
			color.a = alpha;
			image.color = color;
			yield return null;
		}
		color.a = 0;
		image.color = color;
	}
}
