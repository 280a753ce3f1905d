using UnityEngine;
namespace Renlatia.Character.MovementTypes
{
    /// <summary>
    /// Input is limited to the horizontal axis and never turns the character.
    /// </summary>
    public class RenlatiaPsuedo3D : Opsive.UltimateCharacterController.ThirdPersonController.Character.MovementTypes.Pseudo3D
    {
        /// <summary>
        /// Returns the yaw rotation delta. This determines how many degrees the character should rotate.
        /// </summary>
        /// <param name="characterHorizontalMovement">The x input value that the character is looking to move.</param>
        /// <param name="characterForwardMovement">The y input value that the character is looking to move.</param>
        /// <param name="cameraHorizontalMovement">The x axis that the camera is looking to move.</param>
        /// <param name="cameraVerticalMovement">The y axis that the camera is looking to move.</param>
        /// <returns>The yaw rotation delta.</returns>
        public override float GetDeltaYawRotation(float characterHorizontalMovement, float characterForwardMovement, float cameraHorizontalMovement, float cameraVerticalMovement)
        {
            // Always zero, so neither movement nor camera input ever turns the character.
            return 0f;
        }
        /// <summary>
        /// Overrides the input vector values if required.
        /// </summary>
        /// <param name="inputVector">The original input vector.</param>
        /// <returns>The new input vector.</returns>
        public override Vector2 GetInputVector(Vector2 inputVector)
        {
            // Only horizontal input survives. Scaling the normalized vector by the larger axis
            // keeps x as it was, so (0.6, 0.9) becomes (0.6, 0). A zero vector normalizes to zero
            // and stays (0, 0).
            inputVector.y = 0f;
            var inputMagnitude = Mathf.Max(Mathf.Abs(inputVector.x), Mathf.Abs(inputVector.y));
            inputVector = inputVector.normalized * inputMagnitude;
            return inputVector;
        }
    }
}
