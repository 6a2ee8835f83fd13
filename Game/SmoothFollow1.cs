/*
 * Follows a target from a fixed offset. Start snaps to target plus (DistanceX, Height, DistanceZ).
 * Each physics step it lerps with DampingPos toward that same offset, measured from a point
 * fowardOffset ahead along the follower's own facing.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollow1 : MonoBehaviour
{
    public Transform target;
    public float Height;
    public float DistanceX;
    public float DistanceZ;
    public float DampingRot;
    public float DampingPos = 6.0f;
    public float fowardOffset = 3.0f;
    private Vector3 cameraRelativeForward;
    private Vector3 camOffset;

    public SmoothFollow1() {
        DampingRot = 6;
    }

    public virtual void Start() {
        SetStartPosition();
    }

    public virtual void SetStartPosition() {
        transform.position = target.position + new Vector3(DistanceX, Height, DistanceZ);
    }

    public virtual void FixedUpdate() {
        Vector3 tempPos = target.position;
        
        // The lead uses the follower's own forward direction, so the target sits off-centre toward
        // where the view points.
        cameraRelativeForward = transform.TransformDirection(Vector3.forward) * fowardOffset;
        
        camOffset = tempPos + cameraRelativeForward;
        // Flattening keeps the lead from changing height. Example: target (0,0,0), forward
        // (0,−0.6,0.8), fowardOffset 3, offsets (0,10,−8) give goal (0,10,−5.6).
        camOffset.y = tempPos.y;

        Vector3 pointToLook = new Vector3(camOffset.x + DistanceX, camOffset.y + Height, camOffset.z + DistanceZ);

        transform.position = Vector3.Lerp(transform.position, pointToLook, Time.deltaTime * DampingPos);
    }
}
