// Stand-in for UnityEngine.SystemInfo (Unity is a host and is not rebuilt): describes this machine.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return RuntimeInformation.ProcessArchitecture + " PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		// The memory this process may use, in MB.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }

		/// <summary>A stable id of this machine: a hash of its name and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
