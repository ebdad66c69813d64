/*
 * Shows a sword effect on a fighter and adds to its damage for four seconds. Update keeps the
 * effect on the target transform, and RaiseDamage removes the same amount when the time ends.
 */
using UnityEngine;

public class SwordScript : MonoBehaviour
{
    int value;
    Transform target;
    Unit figther;

    public static void GetInstance(int v, Transform t, Unit f)
    {
        var sword = (Resources.Load($"Prefabs/Effects/Sword") as GameObject);
        sword = Instantiate(sword);
        sword.GetComponent<SwordScript>().init(v, t, f);
    }

    void Update()
    {
        if (!target)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = target.position;
    }

    /// <summary>
    /// Unlike the other effects' setup methods, init is public, so it can also be called on an
    /// existing instance, which starts another RaiseDamage coroutine.
    /// </summary>
    public void init(int v, Transform t, Unit f)
    {
        value = v;
        target = t;
        figther = f;

        StartCoroutine(RaiseDamage());
    }

    System.Collections.IEnumerator RaiseDamage()
    {
        if (figther)
        {
            figther.damage += value;
        }

        yield return new WaitForSeconds(4);

        // Damage is lowered only if the fighter still exists, by the same amount that was added.
        if (figther)
        {
            figther.damage -= value;
        }

        Destroy(gameObject);
    }
}
