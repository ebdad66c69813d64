using UnityEngine;

/// <summary>
/// The unit shown standing on a built platoo: the prefab of the platoo's unit, placed as a child of
/// the platoo, without its fighter script, rigidbody and collider, so it does not walk off and the
/// platoo still gets the taps. Platoo uses its child 0 (the prefab's bar) as the kill-progress bar
/// and the slots under its child 1 for the upgrade icons.
/// </summary>
public static class UnitForPlatoo {

	public static GameObject GetInstance(Transform parent, FighterInfo info, int team) {
		var unit = Object.Instantiate(Resources.Load("Prefabs/Units/" + info.prefabName), parent) as GameObject;
		unit.transform.localPosition = Vector3.zero;
		// Units face the enemy: team 0 plays upwards.
		unit.transform.rotation = Quaternion.Euler(0f, 0f, team == 0 ? 180f : 0f);

		Object.DestroyImmediate(unit.GetComponent<Fighter>());
		Object.DestroyImmediate(unit.GetComponent<Rigidbody2D>());
		Object.DestroyImmediate(unit.GetComponent<Collider2D>());
		return unit;
	}
}
