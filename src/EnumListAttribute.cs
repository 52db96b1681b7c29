using System;
using UnityEngine;

/// <summary>
/// Labels the entries of a list field with the names of an enum, one entry per value.
/// </summary>
public class EnumListAttribute : PropertyAttribute
{
	public Type enumType;

	public EnumListAttribute(Type enumType)
	{
		this.enumType = enumType;
	}
}
