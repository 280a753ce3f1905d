// Stand-in for ProCamera2D: the camera component keeping its targets, and MinMaxSliderAttribute.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>
    /// AddCameraTarget and RemoveCameraTarget ignore influence, offset and duration here, whereas
    /// ProCamera2D uses them to weight and ease targets.
    /// </summary>
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public CameraTarget GetCameraTarget(Transform target) => CameraTargets.Find(t => t.TargetTransform == target);

        public CameraTarget AddCameraTarget(Transform target, float targetInfluenceH = 1, float targetInfluenceV = 1, float duration = 0, Vector2 targetOffset = default)
        {
            var cameraTarget = new CameraTarget { TargetTransform = target };
            CameraTargets.Add(cameraTarget);
            return cameraTarget;
        }

        public void RemoveCameraTarget(Transform target, float duration = 0) => CameraTargets.RemoveAll(t => t.TargetTransform == target);
    }

    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public MinMaxSliderAttribute(float min, float max) { }
    }
}
