using UnityEngine;

/// <summary>
/// Delivers each Message to the objects tagged with its listenerType, calling its functionName
/// with the message.
/// </summary>
public class Messenger : MonoBehaviour
{
	public static Messenger instance;

	void Awake()
	{
		instance = this;
	}

	public void Send(Message message)
	{
		foreach (GameObject listener in GameObject.FindGameObjectsWithTag(message.listenerType))
			listener.SendMessage(message.functionName, message, SendMessageOptions.DontRequireReceiver);
	}
}
