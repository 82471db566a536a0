// Stand-in for the Unity engine: the namespaces UnityEngine.Assertions and UnityEngine.SocialPlatforms, which the
// game's code imports but calls nothing from.
namespace UnityEngine.Assertions
{
	public static class Assert { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
