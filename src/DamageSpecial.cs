/*
 * Timed special that sets the owner's PlayerControls damage multiplier for specialTime seconds. It
 * then resets the multiplier to 1 and queues itself on removeSpecial, and each activation also
 * raises its price.
 */
using System;
using UnityEngine;


class DamageSpecial : AdvancedSpecial {

	private Player owningPlayer;
	private float specialTimer = 0.0f;
	public float multiplier = 2f;
	public float specialTime = 60f;

	private float maxPrice = 50000f;
	
	public override bool HasLimitedDuration { get { return true; } }
	public override float TotalDuration { get { return specialTime; } }
	public override float TimeLeft { get { return Math.Max(0.0f, specialTime - specialTimer); } }


	public override void UpdateSpecial(float dt) {
		specialTimer += dt;
		if (specialTimer > specialTime) {
			specialTimer = 0.0f;
			Undo(owningPlayer);
		}
	}
	
	public override bool Do (Player player)
	{
		PlayerControls pc = player.GetComponent<PlayerControls>();
		owningPlayer = player;

		// Adds 10000 only while the price is below maxPrice, so a price of 45000 becomes 55000 and
		// then stops rising.
		if (price < maxPrice) {
			price += 10000;
		}

		if (pc != null) {
			pc.dmgMultiplier = this.multiplier;
		}
		return true;
	}
	
	public override void Undo (Player player)
	{
		PlayerControls pc = player.GetComponent<PlayerControls>();
		player.removeSpecial.Add(this);
		if (pc != null) {
			pc.dmgMultiplier = 1f;
		}
	}

}
