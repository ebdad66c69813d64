/*
 * Shows a shield effect on a fighter and adds to its armour for a fixed time, undoing the change
 * before the effect is destroyed.
 */
using UnityEngine;

/// <summary>
/// Raises a fighter's armour by value for 4 seconds while following the target transform.
/// </summary>
public class ShieldScript : MonoBehaviour
{
    int value;
    Transform target;
    Unit figther;

    public static void GetInstance(int v, Transform t, Unit f)
    {
        var shield = (Resources.Load($"Prefabs/Effects/Shield") as GameObject);
        shield = Instantiate(shield);
        shield.GetComponent<ShieldScript>().Init(v, t, f);
    }

    void Update()
    {
        // Only the transform is checked here; the coroutine still restores armour if the fighter
        // exists when the time ends.
        if(!target)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = target.position;
    }

    void Init(int v, Transform t, Unit f)
    {
        value = v;
        target = t;
        figther = f;

        StartCoroutine(RaiseArmor());
    }

    System.Collections.IEnumerator RaiseArmor()
    {
        if (figther)
        {
            figther.armor += value;        
        }

        yield return new WaitForSeconds(4);

        // Armour is restored only if the fighter still exists, matching the amount added at the
        // start.
        if (figther)
        {
            figther.armor -= value;
        }

        Destroy(gameObject);
    }
}
