/*
 * On iOS and Android, when the component is enabled, sets the GUI camera's orthographic size or
 * field of view to one of four values. The value is chosen by platform and by whether the screen
 * is wider than 1000 pixels. On other platforms the camera is left unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class DeviceFOV : MonoBehaviour
{
    public Camera GUICamera;
    public float FOV_iPhone = 20f;
    public float FOV_iPad = 20f;
    public float FOV_Android = 20f;
    public float FOV_AndroidWide = 20f;
    public FOVDeviceType DebugType = FOVDeviceType.None;

    public virtual void OnEnable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // Returning here keeps the iPhone value below from overwriting the iPad one.
            if (Screen.width > 1000) {
                if (GUICamera.orthographic) GUICamera.orthographicSize = FOV_iPad; else GUICamera.fov = FOV_iPad;
                return;
            }
            if (GUICamera.orthographic) GUICamera.orthographicSize = FOV_iPhone; else GUICamera.fov = FOV_iPhone;
        }
        if (Application.platform == RuntimePlatform.Android) {
            if (Screen.width > 1000) {
                if (GUICamera.orthographic) GUICamera.orthographicSize = FOV_AndroidWide; else GUICamera.fov = FOV_AndroidWide;
                return;
            }
            if (GUICamera.orthographic) GUICamera.orthographicSize = FOV_Android; else GUICamera.fov = FOV_Android;
        }
    }
}
