/*
 * While isMove is set, shifts the object each frame by speedMultiplier units along its right axis,
 * or its left when isLeftToRight is off, without scaling by frame time.
 */
using UnityEngine;

public class AutoAdvancer : MonoBehaviour
{
  [SerializeField] private bool isMove;
  [SerializeField] private bool isLeftToRight = true;
  [SerializeField] private float speedMultiplier = 0.1f;

  private void Update()
  {
    if (isMove)
    {
      Vector3 direction = isLeftToRight ? transform.right : -transform.right;

      transform.position += direction * speedMultiplier;
    }
  }
}
