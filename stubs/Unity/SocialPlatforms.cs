// Stand-in for the namespace UnityEngine.SocialPlatforms, which Conversion.cs names and uses
// nothing from. A namespace is only seen across assemblies through a type, hence the one below.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
