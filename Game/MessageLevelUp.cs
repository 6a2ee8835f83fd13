/*
 * Gameplay message; constructing one sends it with handler name "_LevelUp".
 */
using UnityEngine;

[System.Serializable]
public class MessageLevelUp : Message
{
    public MessageLevelUp() : base("gameplay") {
    }
}
