// Stand-in for the SimpleHealthBar UI bar: keeps its fill instead of drawing it.
using System;
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float fill = 1f;

    public void UpdateBar(float currentValue, float maxValue) => fill = Math.Clamp(currentValue / maxValue, 0f, 1f);
}
