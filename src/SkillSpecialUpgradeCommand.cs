/*
 * Buys a skill special from this command's upgrade copy unless the player already holds one with
 * the same name. IsEquipped reports that same name check.
 */
using UnityEngine;

public class SkillSpecialUpgradeCommand : IUpgradeCommand {
	public override bool ApplySpecial(Player player) {
		if (instanceUpgrade == null)
			return false;
		
		AdvancedSpecial toApply = instanceUpgrade.GetComponent<AdvancedSpecial>();
		if (toApply != null) {
			
			if (player.HasSpecial(toApply.specialName)) {
				return false;
			}
			// SetSpecial's result is ignored; success is reported once the name check passes.
			player.SetSpecial(toApply);
			return true;
		}
		else {
			return false;
		}
	}
	
	public override bool IsEquipped(Player player) {
		if (instanceUpgrade == null)
			return false;
		
		AdvancedSpecial toApply = instanceUpgrade.GetComponent<AdvancedSpecial>();
		if (toApply != null) {
			if (player.HasSpecial(toApply.specialName))
				return true;
		}
		return false;
	}
}
