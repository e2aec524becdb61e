// Stand-in for Unity's Joint and ConfigurableJoint: plain holders of the axes and target rotation.
namespace UnityEngine {
	public class Joint : Component {
		Vector3 m_Axis = Vector3.right;
		public Vector3 axis { get { return m_Axis; } set { m_Axis = value; } }
	}

	public sealed class ConfigurableJoint : Joint {
		Vector3 m_SecondaryAxis = Vector3.up;
		Quaternion m_TargetRotation = Quaternion.identity;
		public Vector3 secondaryAxis { get { return m_SecondaryAxis; } set { m_SecondaryAxis = value; } }
		public Quaternion targetRotation { get { return m_TargetRotation; } set { m_TargetRotation = value; } }
	}
}
