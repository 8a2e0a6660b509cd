// Stand-in for Unity's AnimationCurve: keys evaluated as Hermite segments from their tangents, clamped outside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		List<Keyframe> mKeys = new List<Keyframe>();

		/// <summary>
		/// Evaluate never reads these modes. It always holds the first or last key's value outside
		/// the key range, unlike Unity, where Loop and PingPong repeat the curve.
		/// </summary>
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null) mKeys.AddRange(keys);
			Sort();
		}

		public Keyframe[] keys
		{
			get { return mKeys.ToArray(); }
			set
			{
				mKeys = new List<Keyframe>(value ?? new Keyframe[0]);
				Sort();
			}
		}

		public int length { get { return mKeys.Count; } }

		public Keyframe this[int index] { get { return mKeys[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < mKeys.Count; i++)
				if (mKeys[i].time == key.time) return -1;
			mKeys.Add(key);
			Sort();
			return mKeys.IndexOf(key);
		}

		public int MoveKey(int index, Keyframe key)
		{
			mKeys.RemoveAt(index);
			mKeys.Add(key);
			Sort();
			return mKeys.IndexOf(key);
		}

		public void RemoveKey(int index) { mKeys.RemoveAt(index); }

		public float Evaluate(float time)
		{
			int n = mKeys.Count;
			if (n == 0) return 0f;
			if (n == 1 || time <= mKeys[0].time) return mKeys[0].value;
			if (time >= mKeys[n - 1].time) return mKeys[n - 1].value;

			int i = 1;
			while (i < n - 1 && mKeys[i].time < time) i++;
			Keyframe k0 = mKeys[i - 1];
			Keyframe k1 = mKeys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		/// <summary>
		/// Empty in this stub, so the key's tangents stay as they were, unlike Unity, which smooths
		/// them.
		/// </summary>
		public void SmoothTangents(int index, float weight) { }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (timeEnd != timeStart) ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		void Sort()
		{
			mKeys.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}
}
