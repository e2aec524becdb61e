// Stand-in for Unity's SystemInfo, DeviceType and NetworkReachability: the machine this runs on, as a desktop player.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public enum DeviceType { Unknown = 0, Desktop = 3 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public sealed class SystemInfo {
		public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		// Stable for this machine and user: a hash of their names.
		public static string deviceUniqueIdentifier {
			get {
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}
}
