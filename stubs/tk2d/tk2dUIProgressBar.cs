// Stand-in for tk2d's tk2dUIProgressBar: holds its value, kept within 0..1.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    private float value;
    public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}
