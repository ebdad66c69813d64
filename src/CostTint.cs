using UnityEngine;
using UnityEngine.UI;

public class CostTint : MonoBehaviour
{
    public int cost = 0;

    /// <summary>
    /// Valida que tanto el gold actual corresponda con el costo de la unidad, y pinta el boton correspondientemente.
    /// </summary>
    public void UpdateCost(int currentGold)
    {
        
        // Affordable when gold is at least the cost; green when affordable, otherwise red.
        if (currentGold >= cost)
        {
            Color col;
            ColorUtility.TryParseHtmlString("#1e7e14", out col);
            // GetComponent runs on every update, and the object must have an Image.
            GetComponent<Image>().color = col;
        }
        else
        {
            Color col;
            ColorUtility.TryParseHtmlString("#9b0c0c", out col);
            GetComponent<Image>().color = col;
        }
    }

}
