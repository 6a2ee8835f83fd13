/*
 * Gameplay message; constructing one sends it with handler name "_NewTarget".
 */
using UnityEngine;

[System.Serializable]
public class MessageNewTarget : Message
{
    public MessageNewTarget() : base("gameplay") {
    }
}
