/*
 * Holds a single public team number on a king object, with no behaviour of its own.
 */
using UnityEngine;

public class KingScript : MonoBehaviour
{
    public int Team;
}
