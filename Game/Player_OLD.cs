/*
 * An empty component class with no fields or behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class Player_OLD : MonoBehaviour
{
}
