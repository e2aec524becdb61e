// Stand-in for Unity's SystemInfo, DeviceType and NetworkReachability: the machine this runs on, as a desktop player.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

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
