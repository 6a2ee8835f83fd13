/*
 * Scatters vegetation at start. Children of parts are sorted by name prefix into tree, tuft and
 * tile lists, and the tree and tuft templates are hidden. Then treeBudget random tree copies and
 * tuftBudget random tuft copies are placed within a 10-unit square centred on this object. Trees
 * keep the identity rotation; tufts get a random turn about the vertical axis unless
 * fixedOrientation is set.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Vegetron : MonoBehaviour
{
	public Transform parts;
	public int treeBudget = 30;
	public int tuftBudget = 300;
	public bool fixedOrientation;
	Transform[] trees;
	Transform[] tufts;
	Transform[] tiles;
	Transform[] treeList;
	Transform[] tuftList;

	public void Start () 
	{
		int i;
		Array treeArray = new Array(), 
					tuftArray = new Array(), 
					tileArray = new Array();
		foreach (Transform part in parts)
		{
			// Names shorter than four characters are skipped, so Substring(0, 4) always has enough
			// characters.
			if ((part.name).Length >= 4)
			{
				if (part.name.Substring (0, 4) == "Tree")
				{
					treeArray.Push(part);
					part.renderer.enabled = false;
				}
				if (part.name.Substring (0, 4) == "Tuft")
				{
					tuftArray.Push(part);
					part.renderer.enabled = false;
				}
				if (part.name.Substring (0, 4) == "Tile")
				{
					tileArray.Push(part);
				}
			}
		}
		trees = treeArray.ToBuiltin (typeof(Transform)) as Transform[];
		tufts = tuftArray.ToBuiltin (typeof(Transform)) as Transform[];
		tiles = tileArray.ToBuiltin (typeof(Transform)) as Transform[];
		
		treeList = new Transform[treeBudget];
		tuftList = new Transform[tuftBudget];
		Quaternion nilAxis = Quaternion.identity;
		for (i = 0; i < treeBudget; i++) {
			// Random.Range with int bounds excludes the upper bound, so the index stays within
			// trees. (Random.value - 0.5) * 10 places each copy from -5 to 5 units on x and z.
			treeList[i] = (Transform) Object.Instantiate 
				(trees [Random.Range (0, trees.Length)], 
				 transform.position + new Vector3 ((Random.value - 0.5f), 0, (Random.value - 0.5f)) * 10,
				 nilAxis);
			// A copy inherits the template's disabled renderer, so it is switched back on.
			treeList[i].renderer.enabled = true;
		}
		for (i = 0; i < tuftBudget; i++) {
			// nilAxis carries from one tuft to the next; with fixedOrientation it stays at
			// identity.
			if (!fixedOrientation)
				nilAxis = Quaternion.AngleAxis (Random.value * 360, Vector3.up);
			tuftList[i] = (Transform) Object.Instantiate 
				(tufts [Random.Range (0, tufts.Length)], 
				 transform.position + new Vector3 ((Random.value - 0.5f), 0, (Random.value - 0.5f)) * 10,
				 nilAxis);
			tuftList[i].renderer.enabled = true;
		}
	}
}
