// Stand-in for the Unity engine: Animator (parameters kept by hash, nothing animated),
// StateMachineBehaviour, AnimatorStateInfo, AnimationCurve with Keyframe and a real Evaluate, and
// the legacy Animation with its clip's events (sent at their times, nothing animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parameters the code sets, keyed by name hash, so a read returns what was written;
    /// unset parameters read as 0 or false (no controller is loaded, so there are no defaults: the
    /// host sets any controller default the game relies on with the same setters). No state
    /// machine runs, so no StateMachineBehaviour callback and no OnAnimatorIK is called.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        [field: SerializeField] public bool applyRootMotion { get; set; }

        /// <summary>Unity's hash of a name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public float GetFloat(int id) { return _floats.TryGetValue(id, out var v) ? v : 0f; }
        public void SetFloat(int id, float value) { _floats[id] = value; }

        /// <summary>Moves the value toward the target, taking about dampTime to get there.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f) { SetFloat(id, value); return; }
            float current = GetFloat(id);
            SetFloat(id, value + (current - value) * Mathf.Exp(-3f * deltaTime / dampTime));
        }

        public int GetInteger(int id) { return _ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetInteger(int id, int value) { _ints[id] = value; }

        public bool GetBool(int id) { return _bools.TryGetValue(id, out var v) && v; }
        public void SetBool(int id, bool value) { _bools[id] = value; }

        /// <summary>A trigger stays set until reset, as no transition consumes it.</summary>
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _bools[id] = true; }
        public void ResetTrigger(int id) { _bools[id] = false; }

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
    }

    /// <summary>An animation clip: the events it sends (no curves).</summary>
    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        public AnimationEvent[] events { get { return _events.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
            _events.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    /// <summary>
    /// The legacy animation component: plays its clip from the start each time it is enabled
    /// (playAutomatically) and sends each event of the clip to its object once the event's time has
    /// passed; nothing moves.
    /// </summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;

        float _time;
        int _next = -1;

        void OnEnable()
        {
            if (!playAutomatically || clip == null) return;
            _time = 0f;
            _next = 0;
        }

        void Update()
        {
            if (_next < 0) return;
            _time += Time.deltaTime;
            var events = clip.events;
            while (_next >= 0 && _next < events.Length && events[_next].time <= _time)
            {
                string function = events[_next++].functionName;
                foreach (var behaviour in GetComponents<MonoBehaviour>()) EngineLoop.CallMessage(behaviour, function, null);
            }
            if (_next >= events.Length) _next = -1;
        }
    }

    /// <summary>The callbacks of a behaviour on an animator state; the stand-in animator calls none of them.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public struct AnimatorStateInfo { }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;
        [SerializeField] float m_InTangent;
        [SerializeField] float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    /// <summary>A curve through keys ordered by time: Hermite between keys, the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            var k = m_Curve;
            if (k == null || k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
