/*
 * Turns units entering this trigger into skill casts by the Hero on a camp fire object, with a
 * two-second cooldown between activations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trigger : MonoBehaviour
{
    private Hero receiver;

    public SkillType skillType;
    private float lastCheck = 0;

    // Update is called once per frame
    void Update()
    {
        // Looked up every frame until found: CampFire1 when PLAYER_TEAM is 0, otherwise CampFire0.
        if (!receiver)
            receiver = GameObject.Find(GameScript.PLAYER_TEAM == 0 ? "CampFire1" : "CampFire0").GetComponent<Hero>();

        lastCheck -= Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Any entry after the cooldown restarts it, even one by an object without a Unit.
        if (lastCheck < 0)
        {
            Unit unit = other.gameObject.GetComponent<Unit>();
            if (unit)
            {
                // Fire is cast only for player-team units. Every other skill type starts the
                // sequence for a unit of any team.
                if (skillType == SkillType.Fire)
                {
                    if (unit.team == GameScript.PLAYER_TEAM) receiver.OnClickSkillButton(SkillType.Fire);
                }
                else
                {
                    StartCoroutine(SkillAction());
                }
            }

            lastCheck = 2;
        }
    }

    /// <summary>
    /// Five skills are cast at once, then Thunder, Skelotons, Shield and Heal follow after random
    /// delays, taking 2.5 to 5 seconds in total.
    /// </summary>
    IEnumerator SkillAction()
    {
        receiver.OnClickSkillButton(SkillType.Crab);
        receiver.OnClickSkillButton(SkillType.Scorpion);
        receiver.OnClickSkillButton(SkillType.Bats);
        receiver.OnClickSkillButton(SkillType.BloodyEye);
        receiver.OnClickSkillButton(SkillType.Rat);
        yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
        receiver.OnClickSkillButton(SkillType.Thunder);
        yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
        receiver.OnClickSkillButton(SkillType.Skelotons);
        yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
        receiver.OnClickSkillButton(SkillType.Shield);
        yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));
        receiver.OnClickSkillButton(SkillType.Heal);
    }
}
