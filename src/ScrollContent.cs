using UnityEngine;

/// <summary>
/// Scroll position of the level list, kept while the player moves between the menus. ClearData
/// forgets it when a level is started, so the list opens at the current level again.
/// </summary>
public static class ScrollContent {
	internal static Vector2 position;

	public static void ClearData() {
		position = Vector2.zero;
	}
}
