/*
 * Hashes each animator parameter name once with Animator.StringToHash, so callers pass these ints
 * instead of hashing strings on every call.
 */
using UnityEngine;

namespace Misc {
	/// <summary>
	/// The triggers of the unit animators.
	/// </summary>
	public static class AnimatorUtils {
		public static readonly int ID_SPAWN = Animator.StringToHash("Spawn");
		public static readonly int ID_WAIT = Animator.StringToHash("Wait");
		public static readonly int ID_FIGHT = Animator.StringToHash("Fight");
		public static readonly int ID_WALK = Animator.StringToHash("Walk");
		public static readonly int ID_DIE = Animator.StringToHash("Die");
	}
}
