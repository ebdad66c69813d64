using UnityEngine;
using UnityEngine.UI;

public class HealthUpdate : MonoBehaviour
{
    private Text Text;

    private void Start()
    {
        Text = GetComponent<Text>();
    }

    /// <summary>
    /// Método para actualizar la vida del heroe en el UI del nexo.
    /// </summary>
    /// <param name="currentHealth">Vida actual</param>
    /// <param name="maxHealth">Vida maxima</param>
    public void UpdateHealth(int currentHealth, int maxHealth)
    {
        // Guards calls made before Start has cached the Text or on objects without one.
        if(Text)
        {
            // The format is "current/max", e.g. "350/500".
            Text.text = currentHealth + "/" + maxHealth;
        }
    }

    /// <summary>
    /// Método para actualizar la vida del heroe en el UI del nexo.
    /// </summary>
    /// <param name="currentHealth">Vida actual</param>
    public void UpdateHealth(int currentHealth)
    {
        if (Text)
        {
            Text.text = "" + currentHealth;
        }
    }

}
