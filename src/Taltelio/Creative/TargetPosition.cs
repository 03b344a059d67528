using UnityEngine;

namespace Taltelio.Creative
{
	public class TargetPosition : MonoBehaviour
	{
		public GameObject PositionTarget;
		// Use this for initialization
		void Start ()
		{
			updatePostion ();
		}

		// Update is called once per frame
		void LateUpdate ()
		{
		
			updatePostion ();

		}

		void updatePostion ()
		{
		

			if (PositionTarget == null) {
				return;
			}
			Vector3 newPos = PositionTarget.transform.position;

			this.transform.position = newPos;


		}

	}
}
