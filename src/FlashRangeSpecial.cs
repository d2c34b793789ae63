/*
 * Special without effect or duration; Do always returns true.
 */
using UnityEngine;

class FlashRangeSpecial : AdvancedSpecial {
	public override void UpdateSpecial(float dt) {
	}

	public override bool Do (Player player) {
		return true;
	}
	
	public override void Undo (Player player) {
	}
}
