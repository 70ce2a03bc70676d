/*
 * Restores the player's health and shields on pickup, credits money and astronauts to
 * GameController, plays the pickup sounds and then removes the drop.
 */
using UnityEngine;

public class RestoreDropBehavior : PointDropBehavior {
    public float health = 100;
    public float shields = 100;
    public bool isPercentage = true;

    public override void AddPoints()
    {
        DamageableBehavior player = GameObject.FindWithTag("Player").GetComponent<DamageableBehavior>();

        // In percentage mode the fields are percentages of the player's maximum, so health 25 with
        // player.health 200 adds 50.
        if (isPercentage)
        {
            player.currentHealth += health * player.health / 100;
            player.currentShields += shields * player.shields / 100;
        }
        else
        {
            player.currentHealth += health;
            player.currentShields += shields;
        }

        GameController.Instance.money += money;
        GameController.Instance.UpdateAstronautCount(astronautCount);

        GameController.Instance.UpdateCoins(money);

        if (gameObject.audio != null)
        {
            audio.Play();
        }

        PlayerSFX playerSfx = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerSFX>();
        playerSfx.playPickupSound("genericPointDrop");

        RemoveFromPlay();
    }
}
