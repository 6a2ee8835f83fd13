/*
 * Gameplay message; constructing one sends it with handler name "_LevelFinish".
 */
using UnityEngine;

[System.Serializable]
public class MessageLevelFinish : Message
{
    public MessageLevelFinish() : base("gameplay") {
    }
}
