/*
 * Base message: stores a listener category and a handler name built from the runtime type, then
 * sends itself through Messenger.instance if one exists.
 */
using UnityEngine;

[System.Serializable]
public class Message
{
    public string listenerType;
    public string functionName;

    public Message(string type) {
        listenerType = type;
        // The first seven characters are dropped, so MessageLevelUp gives "_LevelUp".
        functionName = "_" + GetType().ToString().Substring(7);

        if (Messenger.instance)
            Messenger.instance.Send(this);
    }
}
