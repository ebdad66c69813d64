/*
 * Spawns a stones effect at a transform's position and removes it 0.3 seconds later; cannonball
 * impacts create it.
 */
using UnityEngine;

public class StonesScript : MonoBehaviour
{
    public static void GetInstance(Transform t)
    {
        var stones = (Resources.Load($"Prefabs/Effects/Stones") as GameObject);
        stones = Instantiate(stones);
        stones.transform.position = new Vector3(t.position.x, t.position.y, t.position.z);
    }

    void Start()
    {
        StartCoroutine(Die());
    }

    System.Collections.IEnumerator Die()
    {
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
}
