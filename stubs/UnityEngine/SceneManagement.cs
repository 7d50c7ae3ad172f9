// Stand-in for the Unity engine (no rendering/sound/physics): SceneManager loading the scenes the host registered.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Completes on a later frame, once allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Runtime.LoadSceneAsync(sceneBuildIndex);
	}
}
