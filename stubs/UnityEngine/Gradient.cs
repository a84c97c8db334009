// Stand-in for UnityEngine.Gradient: colour and alpha keys over 0..1, evaluated by linear blending.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// Public arrays changed in place; Unity's colorKeys and alphaKeys return copies, so there
		/// an edited element needs the array set back.
		/// </summary>
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public Color Evaluate(float time)
		{
			Color c = Blend(colorKeys, k => k.time, k => k.color, time, Color.white);
			c.a = Blend(alphaKeys, k => k.time, k => new Color(0, 0, 0, k.alpha), time, Color.white).a;
			return c;
		}

		static Color Blend<K>(K[] keys, Func<K, float> at, Func<K, Color> val, float t, Color none)
		{
			if (keys == null || keys.Length == 0) return none;
			if (t <= at(keys[0])) return val(keys[0]);
			for (int i = 1; i < keys.Length; i++)
				if (t <= at(keys[i]))
				{
					float span = at(keys[i]) - at(keys[i - 1]);
					return Color.Lerp(val(keys[i - 1]), val(keys[i]), span > 0 ? (t - at(keys[i - 1])) / span : 1);
				}
			return val(keys[keys.Length - 1]);
		}
	}
}
