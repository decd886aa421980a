/*
 * Holds one score number as a component, with no behaviour of its own.
 */
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public int score;
}
