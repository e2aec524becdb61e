/*
 * A fixed, authored tile run, with barred altitudes, a selection weight and a tutorial flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathSequence : MonoBehaviour {
  public List<TileVisualization> TileSequence = new List<TileVisualization>();
  public List<PathTile.LevelAltitude> DisallowedAltitudes;
  public float RandomWeight = 100.0f;
  public bool TutorialSequence;
}
