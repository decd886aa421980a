/*
 * Pauses game time while this object is enabled and restores normal speed when disabled.
 */
using UnityEngine;

public class OptionsManger : MonoBehaviour
{
    void OnEnable()
    {
        Time.timeScale = 0;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }
}
