/*
 * Base component for purchasable specials: name, icon, price and type, with a price lookup that
 * subclasses may override.
 */
using UnityEngine;

public class Special : MonoBehaviour
{
		public string specialName;
		public Texture2D icon;
		public int price;
		public TYPE type;

		public enum TYPE
		{
				ENTITLEMENT,
				CONSUMABLE
		}      

		public virtual int GetPrice (Player player)
		{
				return price;
		}
}
