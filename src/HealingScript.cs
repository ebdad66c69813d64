/*
 * Heals a unit in three equal parts 0.2 seconds apart while showing an effect just above it. Setup
 * runs inside GetInstance, before Start launches the Heal coroutine.
 */
using UnityEngine;

public class HealingScript : MonoBehaviour
{
    float value;
    Unit unit;

    public static void GetInstance(float v, Unit u)
    {
        var instanced = (Resources.Load($"Prefabs/Effects/Healing") as GameObject);
        instanced = Instantiate(instanced);
        instanced.GetComponent<HealingScript>().Setup(v, u);
        instanced.transform.position = new Vector3(u.transform.position.x, u.transform.position.y + 0.05f, u.transform.position.z);
    }

    private void Start()
    {
        StartCoroutine(Heal());
    }

    private void Update()
    {
        // Destroy only marks the object, so the running coroutine may still step once; the
        // null-conditional calls in Heal guard that step.
        if(!unit)
        {
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator Heal()
    {
        // Each step heals a third of the value; for example, 9 heals 3 three times.
        unit?.Heal(value / 3);
        yield return new WaitForSeconds(0.2f);
        unit?.Heal(value / 3);
        yield return new WaitForSeconds(0.2f);
        unit?.Heal(value / 3);
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    void Setup(float v, Unit u)
    {
        value = v;
        unit = u;
    }
}
