// Stand-in for Final IK: CCDIK with its solver's target (no solving).
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class CCDIK : MonoBehaviour
    {
        public IKSolverCCD solver = new IKSolverCCD();
    }

    [Serializable]
    public class IKSolverCCD
    {
        public Transform target;
    }
}
