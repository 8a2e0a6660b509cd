// Stand-in for Unity's ParticleSystem (Shuriken): play state and start settings held as values; nothing is emitted or drawn.
namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		bool mPlaying;
		bool mPaused;

		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startRotation { get; set; }
		public float duration { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		public float time { get; set; }
		public int particleCount { get { return 0; } }

		public bool isPlaying { get { return mPlaying && !mPaused; } }
		public bool isPaused { get { return mPaused; } }
		public bool isStopped { get { return !mPlaying; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			mPlaying = true;
			mPaused = false;
			if (withChildren) ForChildren(ps => ps.Play(false));
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			mPlaying = false;
			mPaused = false;
			time = 0f;
			if (withChildren) ForChildren(ps => ps.Stop(false));
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			if (mPlaying) mPaused = true;
			if (withChildren) ForChildren(ps => ps.Pause(false));
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			if (withChildren) ForChildren(ps => ps.Clear(false));
		}

		public void Simulate(float t) { time = t; }
		/// <summary>
		/// Emit adds nothing in this stub, so particleCount stays 0. In Unity it spawns count
		/// particles at once.
		/// </summary>
		public void Emit(int count) { }

		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// withChildren is ignored and only the play flag is read. Unity's IsAlive also counts
		/// particles still alive.
		/// </summary>
		public bool IsAlive(bool withChildren) { return mPlaying; }

		void ForChildren(System.Action<ParticleSystem> action)
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				if (ps != null && !ReferenceEquals(ps, this)) action(ps);
		}
	}
}
