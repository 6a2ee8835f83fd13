using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds each Message it is sent and, on its next Update, delivers them in the order sent to the
/// objects tagged with each one's listenerType, calling its functionName with the message.
/// </summary>
public class Messenger : MonoBehaviour
{
	public static Messenger instance;

	private List<Message> held = new List<Message>();

	void Awake()
	{
		instance = this;
	}

	public void Send(Message message)
	{
		held.Add(message);
	}

	void Update()
	{
		List<Message> sent = held;
		held = new List<Message>();
		foreach (Message message in sent)
			foreach (GameObject listener in GameObject.FindGameObjectsWithTag(message.listenerType))
				listener.SendMessage(message.functionName, message, SendMessageOptions.DontRequireReceiver);
	}
}
