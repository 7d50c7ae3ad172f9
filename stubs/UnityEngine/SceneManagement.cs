// Stand-in for the Unity engine (no rendering/sound/physics): SceneManager (no scene by build index here: a load completes with an error).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Completes on a later frame, once allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Runtime.LoadSceneAsync(sceneBuildIndex);
	}
}
