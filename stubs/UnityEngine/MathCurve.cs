// Stand-in for UnityEngine's AnimationCurve and Keyframe: keys sorted by time, evaluated as cubic Hermite segments
// from the keys' tangents, clamped to the first/last key outside their range.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> _keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys) AddKey(k);
		}

		public Keyframe[] keys { get { return _keys.ToArray(); } }
		public int length { get { return _keys.Count; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		// Inserts in time order and returns the index; -1 if a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < _keys.Count && _keys[i].time < key.time) i++;
			if (i < _keys.Count && _keys[i].time == key.time) return -1;
			_keys.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		// Sets both tangents of key index to the slope across its neighbours (one-sided at the ends).
		// The weight is not modelled.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= _keys.Count || _keys.Count < 2) return;
			Keyframe a = _keys[Math.Max(0, index - 1)];
			Keyframe b = _keys[Math.Min(_keys.Count - 1, index + 1)];
			float dt = b.time - a.time;
			float slope = dt != 0f ? (b.value - a.value) / dt : 0f;
			Keyframe k = _keys[index];
			k.inTangent = slope;
			k.outTangent = slope;
			_keys[index] = k;
		}

		public float Evaluate(float time)
		{
			int n = _keys.Count;
			if (n == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			if (time >= _keys[n - 1].time) return _keys[n - 1].value;
			int i = 1;
			while (_keys[i].time < time) i++;
			Keyframe a = _keys[i - 1], b = _keys[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
