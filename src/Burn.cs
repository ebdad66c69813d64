/*
 * Shows a burn effect that follows a unit and lowers its armour for a time. Init stores the values
 * and starts LowerArmor. Update keeps the effect on the target transform and removes it if the
 * unit or the transform is gone.
 */
using UnityEngine;

public class Burn : MonoBehaviour
{
    int value;
    Transform target;
    Unit unit;

    public static void GetInstance(int v, Transform t, Unit f)
    {
        var burn = (Resources.Load($"Prefabs/Effects/Burn") as GameObject);
        burn = Instantiate(burn);
        burn.GetComponent<Burn>().Init(v, t, f);
    }

    void Update()
    {
        if(!unit || !target)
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
        unit = f;

        StartCoroutine(LowerArmor());
    }

    System.Collections.IEnumerator LowerArmor()
    {
        if(unit)
        {
            unit.armor -= value;
        }

        // The same value is both the armour reduction and the duration in seconds; for example, 3
        // lowers armour by 3 for 3 seconds.
        yield return new WaitForSeconds(value);

        if (unit)
        {
            unit.armor += value;
        }

        Destroy(gameObject);
    }
}
