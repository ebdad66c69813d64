/*
 * Pans this object against the finger or mouse drag each time UpdateDrag is called, so the view
 * follows the pointer. A one-finger move translates by the negated touch delta, scaled by speed
 * and frame time. A held left mouse button does the same with the change in mouse position since
 * the last call. maxTouch records the most fingers seen in the current gesture, and mouse panning
 * stays off once that reaches two.
 */
using UnityEngine;

public class Drag : MonoBehaviour
{

    private Vector2 lastMousePosition;
    const float speed = 0.1f;
    /// <summary>
    /// Highest number of simultaneous touches since every finger was last lifted, and reset to 0
    /// when no touch remains.
    /// </summary>
    private int maxTouch = 0;

	void Start () {
        Input.simulateMouseWithTouches = true;
    }

	public void UpdateDrag () {

        if(Input.touchCount == 0)
        {
            maxTouch = 0; 
        }else if(Input.touchCount > maxTouch)
        {
            maxTouch = Input.touchCount;
        }

       

        if (Input.touchCount == 1)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 delta = Input.GetTouch(0).deltaPosition;


                // Example: a 20 px rightward move at 60 fps shifts the object by about -20 * 0.1 /
                // 60 ≈ -0.033 units on x.
                transform.Translate(-delta.x * speed * Time.deltaTime,
                                    -delta.y * speed * Time.deltaTime,
                                     0);
            }

        }

        // The press stores a starting point, so the first held frame measures its delta from the
        // press and not from an older position.
        if (maxTouch < 2 && Input.GetMouseButtonDown(0))
        {
            lastMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (maxTouch < 2 && Input.GetMouseButton(0))
        {


            Vector2 delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - lastMousePosition;

            transform.Translate(-delta.x * speed * Time.deltaTime,
                                -delta.y * speed * Time.deltaTime,
                                 0);
            // Storing the position after each move makes the next delta cover only this frame's
            // motion.
            lastMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

    }

}
