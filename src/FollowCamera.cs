/*
 * Keeps the camera at its starting offset from a target, swinging round as the target turns.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour 
{
	public GameObject target;
    private Vector3 offset;
    public float damping = 1;

	// Use this for initialization
	void Start () 
	{
        this.offset = this.target.transform.position - this.transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		float cameraYRotation = transform.eulerAngles.y;
		float targetYRotation = target.transform.eulerAngles.y;
		// LerpAngle takes the short way across 0/360. With damping 1 at 50 fps, the camera's yaw
		// closes 2% of the gap per frame.
		float yRotation = Mathf.LerpAngle( cameraYRotation, targetYRotation, Time.deltaTime * damping );
		Quaternion newCamRotation = Quaternion.Euler(0, yRotation, 0);
		transform.position = target.transform.position - newCamRotation * offset;
		
		transform.LookAt(target.transform);
	}
}
