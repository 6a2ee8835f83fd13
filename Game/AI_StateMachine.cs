/*
 * Serializable data for an AI state: its id, a maximum duration, entry and loop animations, speed
 * adjustments, and transitions that each pair a condition with the next state.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_State
{
	public AI_State_Id name;
	public float maxDuration;
	public AI_State_Transition[] transitions;
	public AnimationClip entryAnimation;
	public AnimationClip loopAnimation;
	public float moveSpeedDelta;
	public float rotationSpeedDelta;
	public AI_State()
	{
		this.name = AI_State_Id.idle;
		this.maxDuration = 3f;
	}
}

[Serializable]
public class AI_State_Transition
{
	public AI_State_Condition condition;
	public AI_State_Id newState;
}
