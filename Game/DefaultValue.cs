/*
 * Serializable pair of a preference name and its default value, tagged as number or string.
 */
using UnityEngine;

[System.Serializable]
public class DefaultValue
{
	public enum ValueType
	{
		number,
		@string
	}
	public ValueType valueType = ValueType.@string;
	public string variableName = "PrefSetting";
	public string defaultValue = "PrefValue";
}
