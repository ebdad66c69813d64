using UnityEngine;

/// <summary>
/// Short-lived impact debris, removed after 0.3 seconds.
/// </summary>
public class StonesScript : MonoBehaviour
{
    public static void GetInstance(Transform t)
    {
        var wood = (Resources.Load($"Prefabs/Effects/Stones") as GameObject);
        wood = Instantiate(wood);
        // A copy of the position, so the debris stays put.
        wood.transform.position = new Vector3(t.position.x, t.position.y, t.position.z);
    }

    void Start()
    {
        StartCoroutine(StoreWood());
    }

    System.Collections.IEnumerator StoreWood()
    {
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
}
