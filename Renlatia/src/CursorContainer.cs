/*
 * Turns this UI element about its z axis toward an input direction, keeping the last angle when
 * input is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorContainer : MonoBehaviour
{
    /// <summary>
    /// Degrees applied until the first nonzero input arrives.
    /// </summary>
    private float angle = 270;
    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }


    public void UpdateAngle(float x, float y)
    {
        // Zero input has no direction, so the stored angle is reapplied.
        if (x == 0 && y == 0)
        {
            this.rectTransform.rotation = Quaternion.Euler(0, 0, this.angle);
            return;
        }
        this.angle = FloatUtils.InputAngle(x, y);
        this.rectTransform.rotation = Quaternion.Euler(0, 0, this.angle);
    }
}
