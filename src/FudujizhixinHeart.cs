/*
 * Holds two health values for the Inspector; its Start and Update methods are empty.
 */
using UnityEngine;


public class FudujizhixinHeart : MonoBehaviour
{
    public float initHealth = 1.0f;
    public float initRepeatHealth = 1.0f;

    void Start()
    {

    }

    void Update()
    {
        
    }
}
