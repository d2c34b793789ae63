/*
 * Shop command for weapons. The price is -1 for a weapon the player owns, buying adds the weapon,
 * and choosing an owned one switches to it instead.
 */
using UnityEngine;

public class WeaponUpgradeCommand : IUpgradeCommand {
	public override int GetPrice(Player player) {
		WeaponType selectedWeapon = instanceUpgrade.GetComponent<WeaponType>();
		if (player.GetWeaponSelector().HasWeapon(selectedWeapon)) {
			return -1;
		}
		return base.GetPrice(player);
	}
	public override bool ApplySpecial(Player player) {
		if (instanceUpgrade == null)
			return false;
		
		WeaponType selectedWeapon = instanceUpgrade.GetComponent<WeaponType>();
		if (selectedWeapon == null) {
			return false;
		}

		// Weapons are matched by type against the one currently held; in that case nothing
		// changes.
		if (player.GetWeaponSelector().GetSelectedWeapon().type == selectedWeapon.type) {
			Debug.Log("Carrying this weapon " + player.GetWeaponSelector().GetSelectedWeapon().type);
			return false;
		}
		// Owned but not held: switching counts as no purchase, so false is returned even though
		// the selection changed.
		if(player.GetWeaponSelector().HasWeapon(selectedWeapon)) {
			Debug.Log("Owning this weapon " + selectedWeapon.type);
			player.GetWeaponSelector().SelectWeapon(selectedWeapon);
			return false;
		}
		else if (selectedWeapon != null) {
			Debug.Log("Buying this weapon " + selectedWeapon.type);
			player.GetWeaponSelector().AddWeapon(selectedWeapon);
			return true;
		}
		else {
			return false;
		}
	}
	
	public override bool IsEquipped(Player player) {
		if (instanceUpgrade == null)
			return false;
		
		WeaponType selectedWeapon = instanceUpgrade.GetComponent<WeaponType>();
		if (selectedWeapon == null) {
			return false;
		}
		
		// Equipped means currently held, not merely owned.
		if (player.GetWeaponSelector().GetSelectedWeapon().type == selectedWeapon.type) {
			return true;
		}

		return false;
	}
}
