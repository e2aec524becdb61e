// Stand-in for Unity's Time: the host steps frames of 1/60 s; time and deltaTime are scaled by timeScale,
// realtimeSinceStartup is not; fixed steps are 1/60 s of scaled time.
using System;

namespace UnityEngine {
	public sealed class Time {
		internal const double FrameStep = 1.0 / 60.0;
		internal static double s_Time, s_FixedTime, s_RealTime, s_LevelLoadTime;
		internal static float s_DeltaTime, s_TimeScale = 1f, s_MaximumDeltaTime = 1f / 3f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		internal static float fixedDeltaTime { get { return (float)FrameStep; } }
		public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float maximumDeltaTime { get { return s_MaximumDeltaTime; } set { s_MaximumDeltaTime = value; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }

		// Start of a frame: advance the clocks by one frame of 1/60 s.
		internal static void BeginFrame() {
			s_FrameCount++;
			s_RealTime += FrameStep;
			double dt = Math.Min(FrameStep, s_MaximumDeltaTime) * s_TimeScale;
			s_DeltaTime = (float)dt;
			s_Time += dt;
		}

		internal static void ResetState() {
			s_Time = s_FixedTime = s_RealTime = s_LevelLoadTime = 0;
			s_DeltaTime = 0f; s_TimeScale = 1f; s_MaximumDeltaTime = 1f / 3f;
			s_FrameCount = 0; s_InFixedStep = false;
		}
	}
}
