/*
 * Walks a PathSequence: each class request advances the position, and the prefab request reads
 * that same position.
 */
using UnityEngine;

public class PathSequenceTracker : MonoBehaviour {
  public int currentSequencePosition = -1;
  public PathSequence trackedSequence;
  public bool completed;
  
  public PathTile.TileClassification GetNextSequenceClass() {
    // Starting at -1, the first call reads index 0; past the end it marks the sequence completed
    // and answers Straight.
    currentSequencePosition++;
    if (currentSequencePosition > trackedSequence.TileSequence.Count-1) {
      completed = true;
      return PathTile.TileClassification.Straight;
    }
    return trackedSequence.TileSequence[currentSequencePosition].VizClass;
  }
  
  public TileVisualization GetNextSequenceViz() {
    return trackedSequence.TileSequence[currentSequencePosition];
  }
}
