/*
 * Animation callbacks for the panel's tweens: one marks the extend as finished, the other marks
 * the retract as finished and hides the panel.
 */
using UnityEngine;

public class ObjectiveOffset : MonoBehaviour
{
    public ObjectivePanel objectivepanel;

    public void FinishExtend()
    {
        objectivepanel.extended = true;
    }

    public void FinishRetract()
    {
        objectivepanel.retracted = true;
        objectivepanel.gameObject.SetActiveRecursively(false);
    }
}
