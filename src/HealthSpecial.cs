/*
 * Single-use health pickup that raises maximum hitpoints up to 4, heals one point and queues
 * itself for removal at once.
 */
using UnityEngine;

class HealthSpecial : AdvancedSpecial {
	private float maxPrice = 50000f;

	public override void UpdateSpecial(float dt) {
	}

	public override int GetPrice(Player player)	{
		// At 4 or more current hitpoints the price is the sentinel -2 instead of the stored price.
		if(player.currentHitpoints >= 4) {
			return -2;
		}
		return price;
	}
	
	public override bool Do (Player player)	{

		if (price < maxPrice) {
			price += 10000;
		}

		if (player.maxHitpoints < 4) {
			player.maxHitpoints += 1;
		}
		
		// At full health it returns false without queuing removal, though the price was already
		// raised.
		if(player.currentHitpoints != player.maxHitpoints) {
			player.currentHitpoints += 1;
		}
		else {
			return false;
		}
		Undo(player);
		return true;
	}
	
	public override void Undo (Player player) {
		player.removeSpecial.Add(this);
	}
}
