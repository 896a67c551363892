using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// Drives where the kicker looks: the target, how fast the look follows it, and the look-at
    /// weights (global, body, head, eyes, clamp) the animator's IK pass uses.
    /// </summary>
    public interface IIKProvider
    {
        float GetLookSpeed();
        Transform GetLookTarget();
        void GetLookWeights(out float globalWeight, out float bodyWeight,
            out float headWeight, out float eyesWeight, out float clapmWeight);
        void OnUpdate(int layerIdx);
        void SetLookSpeed(float lookSpeed);
        void SetLookTarget(Transform lookTarget);
        void SetLookWeights(float globalWeight, float bodyWeight = 0.0F, float headWeight = 1.0F,
            float eyesWeight = 0.0F, float clampWeight = 0.5F);
    }
}
