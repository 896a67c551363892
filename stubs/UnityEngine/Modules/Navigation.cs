// Stand-in for the Unity engine: navigation (the legacy UnityEngine.NavMesh* names). No navmesh is
// baked: the ground is open everywhere, with no edges, and an agent walks straight to its destination.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Open ground has no edge: nothing is found and the distance is infinite.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity, hit = false };
            return false;
        }
    }

    /// <summary>
    /// Walks in a straight line toward its destination at speed each frame (moving the transform when
    /// updatePosition is on) until within stoppingDistance. Stop holds it until Warp.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _hasPath;
        bool _stopped;

        [field: SerializeField] public bool updatePosition { get; set; } = true;
        [field: SerializeField] public bool updateRotation { get; set; } = true;
        [field: SerializeField] public float speed { get; set; } = 3.5f;
        [field: SerializeField] public float stoppingDistance { get; set; }

        public Vector3 destination
        {
            get { return _hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        bool Moving
        {
            get { return _hasPath && !_stopped && (_destination - transform.position).magnitude > stoppingDistance; }
        }

        public Vector3 desiredVelocity
        {
            get { return Moving ? (_destination - transform.position).normalized * speed : Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        public void ResetPath() { _hasPath = false; }

        public void Stop() { _stopped = true; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            _hasPath = false;
            _stopped = false;
            return true;
        }

        void Update()
        {
            if (!updatePosition || !Moving) return;
            transform.position = Vector3.MoveTowards(transform.position, _destination, speed * Time.deltaTime);
        }
    }
}
