/*
 * Gameplay message; constructing one sends it with handler name "_Teleport".
 */
using UnityEngine;

[System.Serializable]
public class MessageTeleport : Message
{
    public MessageTeleport() : base("gameplay") {
    }
}
