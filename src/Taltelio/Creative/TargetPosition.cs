using UnityEngine;

namespace Taltelio.Creative
{
	public class TargetPosition : MonoBehaviour
	{
		public GameObject PositionTarget;
		// Use this for initialization
		void Start ()
		{
			updatePosition ();
		}

		// Update is called once per frame
		void LateUpdate ()
		{
		
			updatePosition ();

		}

		void updatePosition ()
		{
		

			if (PositionTarget == null) {
				return;
			}
			this.transform.position = PositionTarget.transform.position;


		}

	}
}
