// Stand-in for UnityEngine.WWW (Unity is a host and is not rebuilt).
using System.Net;

namespace UnityEngine
{
	public partial class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
