/*
 * Turns a ConfigurableJoint's axis and secondaryAxis into an orthonormal frame and a rotation for
 * that frame. It then sets joint.targetRotation by converting a desired rotation into that frame.
 * The static fields are scratch storage that every call to GetJointFrameOffset overwrites.
 */
using UnityEngine;

public static class JointHelpers
{
    private static Vector3 _axis, _secondaryAxis, _tertiaryAxis;

    public static Quaternion GetJointFrameOffset(ConfigurableJoint j) { return GetJointFrameOffset(j.axis, j.secondaryAxis); }
    public static Quaternion GetJointFrameOffset(Vector3 axis, Vector3 secondaryAxis)
    {
        JointHelpers.GetActualConfigurableJointAxes(axis, secondaryAxis, out _axis, out _secondaryAxis, out _tertiaryAxis);

        // The frame rotation looks along the tertiary axis with the secondary axis as up.
        return Quaternion.LookRotation(_tertiaryAxis, _secondaryAxis);
    }

    public static void GetActualConfigurableJointAxes(ConfigurableJoint j, out Vector3 actualAxis, out Vector3 actualSecondaryAxis, out Vector3 actualTertiaryAxis)
    {
        GetActualConfigurableJointAxes(j.axis, j.secondaryAxis, out actualAxis, out actualSecondaryAxis, out actualTertiaryAxis);
    }
    public static void GetActualConfigurableJointAxes(Vector3 axis, Vector3 secondaryAxis, out Vector3 actualAxis, out Vector3 actualSecondaryAxis, out Vector3 actualTertiaryAxis)
    {
        // A zero-length axis is replaced by Vector3.right, so a joint with no axis set still gets
        // a usable frame.
        actualAxis = axis.sqrMagnitude < float.Epsilon ? Vector3.right : axis;
        actualSecondaryAxis = secondaryAxis;
        // The tertiary axis starts as a copy of the secondary axis; OrthoNormalize then makes it
        // unit length and perpendicular to both others.
        actualTertiaryAxis = secondaryAxis;
        Vector3.OrthoNormalize(ref actualAxis, ref actualSecondaryAxis, ref actualTertiaryAxis);
    }

    // note - offset relative to joint-frame 
    public static void TransformTargetRotation(ConfigurableJoint joint, Quaternion offset) { TransformTargetRotation(joint, JointHelpers.GetJointFrameOffset(joint), offset); }
    public static void TransformTargetRotation(ConfigurableJoint joint, Quaternion jointFrame, Quaternion offset)
    {
        // Conjugating by the frame re-expresses an offset given in joint-frame terms as the
        // joint's target rotation.
        joint.targetRotation = Quaternion.Inverse(jointFrame) * offset * jointFrame;
    }
    public static void SetJointTargetRotationUsingLocalRotation(ConfigurableJoint joint, Quaternion bindPose, Quaternion targetLocalRotation)
    {
        SetJointTargetRotationUsingLocalRotation(joint, bindPose, JointHelpers.GetJointFrameOffset(joint), targetLocalRotation);
    }
    /// <summary>
    /// This overload takes a precomputed frame so callers can skip recomputing the axes on every
    /// update.
    /// </summary>
    public static void SetJointTargetRotationUsingLocalRotation(ConfigurableJoint joint, Quaternion bindPose, Quaternion jointFrame, Quaternion targetLocalRotation)
    {
        // The offset is the rotation from the target local rotation back to the bind pose.
        JointHelpers.TransformTargetRotation(joint, jointFrame, Quaternion.Inverse(targetLocalRotation) * bindPose);
    }
}
