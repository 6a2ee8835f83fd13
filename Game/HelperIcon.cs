/*
 * Editor-only marker that draws the helper.tif gizmo icon at this object's position.
 */
using UnityEngine;

[System.Serializable]
public class HelperIcon : MonoBehaviour
{
    public virtual void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "helper.tif");
    }
}
