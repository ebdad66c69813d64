/*
 * Holds a single public team number on a wise heart object, with no behaviour of its own.
 */
using UnityEngine;

public class WiseHeartScript : MonoBehaviour
{
    public int Team;
}
