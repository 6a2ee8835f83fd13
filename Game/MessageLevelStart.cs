/*
 * Gameplay message; constructing one sends it with handler name "_LevelStart".
 */
using UnityEngine;

[System.Serializable]
public class MessageLevelStart : Message
{
    public MessageLevelStart() : base("gameplay") {
    }
}
