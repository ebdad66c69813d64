/*
 * Freezes a unit for 1.5 seconds and tints its sprite blue while it lasts. The component is added
 * directly to the unit's game object and reads the unit and sprite in Start.
 */
using UnityEngine;

public class Stun : MonoBehaviour
{
    SpriteRenderer SpriteRenderer;
    Unit Unit;

    private void Start()
    {
        SpriteRenderer = GetComponent<SpriteRenderer>();
        Unit = GetComponent<Unit>();
        StartCoroutine(Die());
    }

    private void Update()
    {
        // Destroy(gameObject) here removes the whole object the component sits on, not just the
        // stun.
        if(!Unit)
        {
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator Die()
    {
        Unit?.SetAwake(false);
        Color color = SpriteRenderer.color;
        color.r = 0.483f;
        color.g = 0.72f;
        color.b = 1.0f;
        SpriteRenderer.color = color;
        yield return new WaitForSeconds(1.5f);
        // Stuns can stack on one object; only the last one still attached wakes the unit and
        // resets the tint, so an earlier expiry does not cut a later stun short.
        if (GetComponents<Stun>().Length == 1) {

            Unit?.SetAwake(true);
            color.r = 1.0f;
            color.g = 1.0f;
            color.b = 1.0f;
            SpriteRenderer.color = color;
        }

        // Destroying this removes only the component, leaving the unit in place.
        Destroy(this);
    }
}
