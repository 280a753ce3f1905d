/*
 * Bobs the object up and down on a sine wave, easing its local position toward the wave's current
 * offset each frame.
 */
using UnityEngine;

public class BodyDirector : MonoBehaviour
{
  private const float TAU = 6.2831855f;

  [SerializeField] private float stepScale = 0.4f;
  [SerializeField] private float stepSpeed = 3f;
  [SerializeField] private float stepMagnitude = 0.1f;

  private float stepSineWave = 0f;
  private float lerpMuliplier = 5;

  private Transform body;

  private void Awake()
  {
    body = transform;
  }

  private void Update()
  {
    var value = UpdateSinWave();
    UpdateBodyPosition(value);
  }

  private float UpdateSinWave()
  {
    stepSineWave += Time.deltaTime * stepSpeed;

    // Taking one full turn off the phase keeps it small without changing the sine value; at
    // stepSpeed 3 this happens about every 2.1 seconds.
    if (stepSineWave >= TAU)
    {
      stepSineWave -= TAU;
    }

    // The peak offset is stepMagnitude times stepScale, 0.1 × 0.4 = 0.04 with the defaults.
    return Mathf.Sin(stepSineWave) * stepMagnitude * stepScale;
  }

  private void UpdateBodyPosition(float value)
  {
    Vector3 targetPosition = body.transform.up * value;
    body.localPosition = Vector3.Lerp(body.localPosition, targetPosition, Time.deltaTime * lerpMuliplier);
  }
}
