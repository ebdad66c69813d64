/*
 * Waits a given number of whole seconds, then lowers the alpha of every SpriteRenderer on this
 * object and its children at 1.5 per second. The object is destroyed once alpha reaches zero or
 * below.
 */
using System.Collections;
using UnityEngine;

public class FadeOutAndDestroyAnimation : MonoBehaviour
{
    private int Delay = 0;
    private SpriteRenderer[] children;
    private Color newColor;

    /// <summary>
    /// Desvanece los sprites hijos después de un retraso en segundos y destruye el objeto.
    /// </summary>
    /// <param name="time"></param>
    public void DoTheFading(int time)
    {
        Delay = time;

        // The renderers are captured once when the fade starts, so children added later are not
        // faded.
        children = GetComponentsInChildren<SpriteRenderer>();

        StartCoroutine(Fade());
    }

    private void SetAlpha(float alpha)
    {
        foreach (SpriteRenderer sr in children)
        {
            newColor = sr.color;
            newColor.a = alpha;
            sr.color = newColor;
        }
    }

    private IEnumerator Fade()
    {
        yield return new WaitForSeconds(Delay);

        var alpha = 1.0f;

        while (alpha > 0)
        {
            // At 60 fps each step lowers alpha by 0.025, so the fade takes about 40 frames.
            alpha -= Time.deltaTime*1.5f;
            SetAlpha(alpha);
            yield return null;
        }

        // The whole GameObject is destroyed, not just its sprites.
        Destroy(gameObject);
    }
}
