/*
 * Init sets the object's world rotation from the rotation Euler angles.
 */
using UnityEngine;

public class PetFixed : MonoBehaviour
{
    public Vector3 rotation = new Vector3(0f, 180f, 0f);

    public void Init()
    {
        transform.rotation = Quaternion.Euler(rotation);
    }
}
