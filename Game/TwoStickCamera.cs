/*
 * Follow camera that keeps a horizontal offset of length distance from the target plus a vertical
 * height, then looks at an offset point on the target. With a fixed angle the horizontal offset is
 * set once in Awake from angle; otherwise it is rebuilt each LateUpdate from the camera's current
 * direction to the target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Two Stick Camera")]

public class TwoStickCamera : MonoBehaviour 
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5;
    public bool fixedAngle = true;
    public float angle;

    public Vector3 targetOffset;
	
	Vector3 angleVector;
	Vector3 heightVector;
	
	void Awake()
	{
		if (!target)
		{
			GameObject go = GameObject.FindWithTag("Player"); 
			target = go.transform;
		}
		// Angle 0 with distance 10 gives (0,0,-10), behind the target; angle 90 gives (10,0,0).
		angleVector = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0, -Mathf.Cos(angle * Mathf.Deg2Rad)) * distance;
		heightVector = new Vector3(0, height, 0);
		
		// A missing fixedCamera key reads 0, which turns the fixed angle off whatever the
		// inspector set.
		fixedAngle = !(PlayerPrefs.GetInt("fixedCamera") == 0);
	}

    void LateUpdate()
    {
        if (!target) return;

        Vector3 targetPos = target.TransformPoint(targetOffset);

        if (!fixedAngle)
        {
            angleVector = transform.position - target.position;
            angleVector.y = 0;
            angleVector.Normalize();
            angleVector *= distance;
        }
        // With a parent, the parent is placed on the ring and turned toward the target, and the
        // camera sits height above it in local space.
        if (transform.parent)
        {
			transform.parent.position = target.position + angleVector;
            transform.localPosition = heightVector;
			transform.parent.LookAt(target.position);
        }
        else
        {
            transform.position = target.position + angleVector + heightVector;
        }
        transform.LookAt(targetPos);
    }
}
