using UnityEngine;


/// <summary>
/// positionMin and positionMax are not used here. A non-zero rotation is applied as degrees every
/// frame, so the spin speed depends on frame rate.
/// </summary>
public class MovingObject : MonoBehaviour
{    
    public Vector3 rotation;
    public Vector3 positionMin;
    public Vector3 positionMax;
	
	// Update is called once per frame
	void Update () {
        if (rotation != Vector3.zero)
        {
            transform.Rotate(rotation);
        }
	}
}
