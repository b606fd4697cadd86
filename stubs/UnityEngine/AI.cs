// Stand-in for the Unity engine (not Unity's code): the navigation mesh gives a straight path.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public bool SetDestination(Vector3 target) => true;

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
