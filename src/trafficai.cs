/*
 * Sends a NavMesh agent back and forth between two target objects, switching its destination when
 * it comes within 5 units of either one.
 */
using UnityEngine;

public class trafficai: MonoBehaviour {
		public NavMeshAgent agent;
		public GameObject target1;
		public GameObject target2;
		void Start ()
		{
				agent = GetComponent<NavMeshAgent> ();
				agent.SetDestination (target1.transform.position);
		}
		void Update ()
		{
			// Runs every frame, so inside the radius the destination is reassigned each frame.
			if (Vector3.Distance (agent.transform.position, target1.transform.position) < 5) {
					agent.SetDestination (target2.transform.position);
			}
			if (Vector3.Distance (agent.transform.position, target2.transform.position) < 5) {
				agent.SetDestination (target1.transform.position);
				}


		}
}
