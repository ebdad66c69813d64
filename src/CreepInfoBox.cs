/*
 * Decrements a displayed count on each ReduceCount call, destroying this object once it reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreepInfoBox : MonoBehaviour
{
    public FighterType type;
	internal int count;
	internal Text text;

	internal void ReduceCount()
	{
		count--;
		if (count == 0)
		{
			Destroy(gameObject);
		}
		else
		{
			text.text = "" + count;
		}

	}
}
