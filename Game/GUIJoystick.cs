/*
 * Each late update clamps this knob's local position to within radius of its parent's origin and
 * exposes it as a vector normalized by radius; the background shows only while the button is
 * active.
 */
using UnityEngine;

[System.Serializable]
public class GUIJoystick : MonoBehaviour
{
	public UIButton button;
	public GameObject background;
	public float radius = 1.5f;
	[HideInInspector] public Vector2 joystickPos;
	private Vector3 origin;
	private float distance;

	public void Start () 
	{
		origin = transform.localPosition;
		background.active = false;
	}

	public void LateUpdate ()
	{
		transform.localPosition = Vector3.ClampMagnitude(transform.localPosition, radius);
		// Dividing by radius maps the clamped offset into -1..1 on each axis; for example, x of
		// 0.75 with radius 1.5 gives 0.5.
		joystickPos = new Vector2(transform.localPosition.x / radius, transform.localPosition.y / radius);
		if (button.controlState == UIButton.CONTROL_STATE.ACTIVE)
			background.active = true;
		else background.active = false;
	}

}
