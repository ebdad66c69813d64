/*
 * Enemy creeps entering this trigger cost one life through the TowerDefenseGame on HeroEnemySand,
 * then die with Gold cleared so no gold is paid.
 */
using UnityEngine;

public class TowerDefenseEnd : MonoBehaviour
{
    TowerDefenseGame game;

    void Start()
    {
        game = GameObject.Find("HeroEnemySand").GetComponent<TowerDefenseGame>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Figther"))
        {
            TowerDefenseCreep creep = other.gameObject.GetComponent<TowerDefenseCreep>();
            if (creep.team == GameScript.ENEMY_TEAM)
            {
                game.RemoveLife();
                creep.Gold = 0;
                creep.Kill(-1);
            }
        }
    }
}
