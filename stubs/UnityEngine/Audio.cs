// Stand-in for the Unity engine (no rendering/sound/physics): AudioSource keeps its settings and play state; no sound is made.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		int m_PlayFrame;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float panStereo { get; set; }

		// Clips here have no length: a looping source plays until stopped, a one-shot ends with the frame it started in.
		public bool isPlaying => m_Playing && clip != null && (loop || Time.frameCount == m_PlayFrame);

		public void Play() { m_Playing = true; m_Paused = false; m_PlayFrame = Time.frameCount; }
		public void Stop() => m_Playing = m_Paused = false;
		// Only a source paused while it played goes on; a stopped or finished one stays silent.
		public void Pause() { m_Paused = isPlaying; m_Playing = false; }
		public void UnPause() { m_Playing |= m_Paused; m_Paused = false; }
	}
}
