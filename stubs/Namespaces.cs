// Stand-in for the Unity engine: the namespaces the game's files import and do not use.
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Analytics { internal static class Imported { } }
namespace UnityEngine.Advertisements { internal static class Imported { } }
