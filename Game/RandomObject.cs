/*
 * Deactivates every object in Obj, then reactivates one chosen at random; integer Random.Range
 * never returns Obj.Length.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RandomObject : MonoBehaviour {
	public GameObject[] Obj;
	public virtual void Start() {
		int i = 0;
		for (; (i < Obj.Length); i++) Obj[i].SetActiveRecursively(false);
		i = Random.Range(0, Obj.Length);
		Obj[i].SetActiveRecursively(true);
	}
}
