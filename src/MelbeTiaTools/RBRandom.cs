using UnityEngine;

namespace MelbeTiaTools {
	public static class RBRandom {
		/// <summary>
		/// True with the given chance in percent: 50 is a coin toss, 0 never, 100 always.
		/// </summary>
		public static bool PercentageChance(float percent) {
			return Random.Range(0f, 100f) < percent;
		}
	}
}
