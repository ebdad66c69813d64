/*
 * Spawns a corpse prefab at a transform's position and removes it after 15 seconds through a
 * coroutine started in Start.
 */
using UnityEngine;

public class CorpseScript : MonoBehaviour
{
    public static void GetInstance(Transform t)
    {
        var corpse = (Resources.Load($"Prefabs/Effects/Corpse") as GameObject);
        corpse = Instantiate(corpse);
        corpse.transform.localPosition = new Vector3(t.position.x, t.position.y, t.position.z);
    }

    void Start()
    {
        StartCoroutine(Die());
    }

    System.Collections.IEnumerator Die()
    {
        yield return new WaitForSeconds(15);
        Destroy(gameObject);
    }
}
