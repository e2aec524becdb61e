/*
 * Serializable rule that pairs two general tile classes with a tile count between them.
 */
using UnityEngine;

[System.Serializable]
public class TilesBetweenClassDefinition 
{
	public PathTile.GeneralTileClassification classA;
	public PathTile.GeneralTileClassification classB;
	public int TilesBetween;
}
