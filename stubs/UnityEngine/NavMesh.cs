// Stand-in for the Unity engine (UnityEngine): NavMeshAgent (no navigation mesh: walks straight toward its destination).
using System;

namespace UnityEngine
{
    /// Each frame moves its transform straight toward the destination at speed * deltaTime, facing the way it moves (yaw),
    /// and halts within stoppingDistance. Stop() halts it until the next SetDestination.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
        public bool updatePosition = true, updateRotation = true;
        Vector3 target;
        bool pathSet, stopped;

        public Vector3 destination { get => target; set => SetDestination(value); }
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            this.target = target; pathSet = true; stopped = false;
            return true;
        }
        public void Stop() { stopped = true; velocity = Vector3.zero; }

        internal override void Tick(float dt)
        {
            velocity = Vector3.zero;
            if (!pathSet || stopped || dt <= 0) return;
            var pos = transform.position;
            var to = target - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-5f) return;
            float step = Math.Min(speed * dt, dist);
            var dir = to / dist;
            if (updatePosition) transform.position = pos + dir * step;
            velocity = dir * (step / dt);
            var flat = new Vector3(dir.x, 0, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
