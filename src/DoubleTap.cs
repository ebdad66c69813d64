using UnityEngine;

/// <summary>
/// Holds a camera reference from the main camera; Update does nothing yet.
/// </summary>
public class DoubleTap : MonoBehaviour
{
    float ButtonCount;
    float ButtonCooler = 0.3f;


    private Camera Camera;

    // Start is called before the first frame update
    void Start()
    {
        Camera = Camera.main;
    }

    void Update()
    {
    }
}
