/*
 * Shop command base: Awake makes a private copy of the upgrade prefab. The name, the price and
 * every subclass action then read the Special or other components on that copy.
 */
using UnityEngine;

public abstract class IUpgradeCommand : MonoBehaviour
{
		public GameObject upgrade;
		protected GameObject instanceUpgrade;
		public string upgradeName = string.Empty;

		public abstract bool ApplySpecial (Player player);
		public abstract bool IsEquipped (Player player);

		private void Awake ()
		{
				instanceUpgrade = (GameObject)Instantiate (upgrade);
		}

		public virtual string GetName ()
		{
				if (instanceUpgrade == null)
						return "Unknown"; 

				// UpgradeVan fills upgradeName for its items; an empty one falls back to the
				// special's own name.
				if (!string.IsNullOrEmpty (upgradeName)) {
						return upgradeName;
				}
		
				Special special = instanceUpgrade.GetComponent<Special> ();
				if (special != null) {
						return special.specialName;
				} else {
						return "Unknown";
				}
		}

		public virtual int GetPrice (Player player)
		{
				if (instanceUpgrade == null)
						return 0;
		
				Special special = instanceUpgrade.GetComponent<Special> ();
				if (special != null) {
						return special.GetPrice (player);
				} else {
						return 0;
				}
		}
}
