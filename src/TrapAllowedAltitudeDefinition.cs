/*
 * Serializable list of level altitudes that can be edited in the Unity inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrapAllowedAltitudeDefinition
{
	public List<PathTile.LevelAltitude> allowed;
}
