using UnityEngine;

/// <summary>
/// Componente que sirve para ponerle un puro puto bobble a la flecha que indica donde dar tap en el juego.
/// </summary>
public class ArrowHint : MonoBehaviour
{
    private const float maxSpeed = 1.5f;
    private const float posY = -0.65f;

    void Update()
    {
        // The arrow bobs around y = -0.65 by ±1/6 world units, with a period of 2π/1.5 ≈ 4.2 s.
        transform.position = new Vector3(transform.position.x, posY + Mathf.Sin(Time.time * maxSpeed) / 6, transform.position.z);
    }
}
