/*
 * Gameplay message; constructing one sends it with handler name "_AR".
 */
using UnityEngine;

[System.Serializable]
public class MessageAR : Message
{
    public MessageAR() : base("gameplay") {
    }
}
