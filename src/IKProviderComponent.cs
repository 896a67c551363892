/*
 * Abstract MonoBehaviour base that lets a look-at IK provider be assigned as a component while it
 * exposes the IIKProvider members: look target, look speed, five look-at weights and a per-layer
 * update hook.
 */
using UnityEngine;

namespace Zalvevex
{
    public abstract class IKProviderComponent : MonoBehaviour, IIKProvider
    {
        public abstract float GetLookSpeed();
        public abstract Transform GetLookTarget();
        public abstract void GetLookWeights(out float globalWeight, out float bodyWeight,
            out float headWeight, out float eyesWeight, out float clapmWeight);
        public abstract void OnUpdate(int layerIdx);
        public abstract void SetLookSpeed(float lookSpeed);
        public abstract void SetLookTarget(Transform lookTarget);
        public abstract void SetLookWeights(float globalWeight, float bodyWeight = 0.0F, float headWeight = 1.0F,
            float eyesWeight = 0.0F, float clampWeight = 0.5F);
    }
}
