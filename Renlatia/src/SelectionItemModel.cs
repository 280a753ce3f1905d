/*
 * One slot of the cannon ring: a fixed position and a 36-degree window, angle ± 18, inclusive at
 * both ends. So an angle of -54 accepts -72 to -36, and neighbouring slots share their edge.
 */
using UnityEngine;

public class SelectionItemModel
{
    float halfRange = 18f;

    float min;
    float max;
    float angle;

    Vector3 position;
    public Vector3 Position => position;

    CannonAbilitySO ability;
    public CannonAbilitySO Ability => ability;

    public SelectionItemModel(float x, float y, float angle, CannonAbilitySO ability)
    {
        this.angle = angle;
        min = angle - halfRange;
        max = angle + halfRange;

        position = new Vector3(x, y, 0);
        this.ability = ability;
    }

    public bool IsInRange(float target)
    {
        return target >= min && target <= max;
    }
}
