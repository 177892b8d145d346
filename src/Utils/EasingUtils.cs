using System;

namespace Utils {

	public static class EasingUtils {

		/// <summary>
		/// Sine ease-in-out from start to end as value goes from 0 to 1; with clamp, value is held to
		/// 0..1 first, without it the curve goes on.
		/// </summary>
		public static float easeInOutSine(float start, float end, float value, bool clamp){
			if (clamp){
				value = Math.Clamp(value, 0f, 1f);
			}
			return start + (end - start) * (1f - (float)Math.Cos(Math.PI * value)) / 2f;
		}
	}
}
