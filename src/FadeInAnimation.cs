/*
 * Shows a CanvasGroup by waiting a given number of whole seconds and then raising its alpha from 0
 * to 1 at 1.5 per second. The group is not interactive and does not block raycasts while hidden.
 * Both are turned back on once alpha passes 0.5.
 */
using System.Collections;
using UnityEngine;

public class FadeInAnimation : MonoBehaviour
{
    private CanvasGroup CanvasGroup;
    private int Delay = 0;

	private void Start () {
        CanvasGroup = GetComponent<CanvasGroup>();
	}

    /// <summary>
    /// Hace aparecer el grupo gradualmente después de un retraso en segundos.
    /// </summary>
    /// <param name="time"></param>
    public void DoTheFading(int time)
    {
        // The group is fetched again here so the fade works even if this is called before Start
        // has run.
        CanvasGroup = GetComponent<CanvasGroup>();

        CanvasGroup.interactable = false;
        CanvasGroup.blocksRaycasts = false;

        Delay = time;
        CanvasGroup.alpha = 0;

        StartCoroutine(Fade());
    }

    private IEnumerator Fade()
    {
        // The delay is in whole seconds, so DoTheFading(2) waits 2 s before any alpha change.
        yield return new WaitForSeconds(Delay);

        while (CanvasGroup.alpha < 1)
        {
            // At 1.5 alpha per second a full fade lasts about 0.67 s, roughly 40 frames at 60 fps.
            CanvasGroup.alpha += Time.deltaTime * 1.5f;
            if (CanvasGroup.alpha > 0.5f)
            {
                CanvasGroup.interactable = true;
                CanvasGroup.blocksRaycasts = true;
            }
            yield return null;
        }

        CanvasGroup.interactable = true;
        CanvasGroup.blocksRaycasts = true;
    }
}
