// Stand-in for the Unity engine's UnityScript runtime, which no registry serves: the scripts only
// name its namespaces in their using lines.
namespace UnityScript { }
namespace UnityScript.Lang { }
