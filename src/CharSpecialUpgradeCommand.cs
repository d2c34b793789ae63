/*
 * Buys a character special from this command's own upgrade copy and refuses one whose name the
 * player already holds. When the special is an entitlement, it also hides this command's object by
 * turning off its renderer and collider.
 */
using UnityEngine;

public class CharSpecialUpgradeCommand : IUpgradeCommand {

	public override bool ApplySpecial (Player player)
	{
		if (instanceUpgrade == null)
			return false; 
		
		AdvancedSpecial toApply = instanceUpgrade.GetComponent<AdvancedSpecial> ();
		if (toApply != null) {
			
			if (player.HasSpecial (toApply.specialName)) {
				return false;
			}
			// Entitlements are hidden before SetSpecial runs, whatever SetSpecial then returns.
			if (toApply.type == Special.TYPE.ENTITLEMENT) {
				renderer.enabled = false;
				collider.enabled = false;
			}

			return player.SetSpecial (toApply);
		} else {
			return false;
		}
	}

	public override bool IsEquipped (Player player)
	{
		if (instanceUpgrade == null)
			return false;
		
		AdvancedSpecial toApply = instanceUpgrade.GetComponent<AdvancedSpecial> ();
		if (toApply != null) {
			if (player.HasSpecial (toApply.specialName))
				return true;
		}
		return false;
	}
}
