/// <summary>
/// A point on a side lane, placed in the scene with its lane. The lane's fighters walk to it first
/// and then turn to the enemy (Fighter.UpdateClosestEnemy). A fighter may strike it on the way;
/// that does nothing.
/// </summary>
public class Waypoint : Unit {

	internal override bool TakeDamage(float dmg, bool ignoreArmor, int attackerTeam) {
		return false;
	}
}
