using UnityEngine;

/// <summary>
/// Componente que sirve para ponerle un puro puto bobble a la flecha que indica donde dar tap en el juego.
/// </summary>
public class ArrowHintUI : MonoBehaviour
{
    public float posY = 100f;
    private RectTransform rect;
    private const float maxSpeed = 1.5f;

    void Start()
    {
        // Requires a RectTransform, so this only works on UI objects.
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        // The offset is ±10 UI units around posY, with the same ≈4.2 s period as ArrowHint.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, posY + Mathf.Sin(Time.time * maxSpeed) * 10);
    }
}
