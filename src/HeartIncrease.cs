using UnityEngine;

/// <summary>
/// Efecto de corazon que crece de el mismo y después desaparece para indicar que se ganó una vida extra.
/// </summary>
public class HeartIncrease : MonoBehaviour
{
    void Start()
    {
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        // Scale grows by 3 per second, so the heart lives about 1.17 s before passing 3.5.
        transform.localScale += Vector3.one * Time.deltaTime * 3;

        if(transform.localScale.x > 3.5f)
        {
            Destroy(gameObject);
        }
    }
}
