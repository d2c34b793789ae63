using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the player's collected guns in pickup order with one selected by index. The index is -1
/// when nothing is selected, and only the selected gun is shown.
/// </summary>
public class WeaponsSelector : MonoBehaviour 
{
	public event BulletShotEvent BulletShot;
	public delegate void BulletShotEvent();
	public enum WeaponTypes
	{
		Magnum,
		MachineGun,
		Shotgun,
		MiniGun

	}
	public Animation PlayerAnimation;
	public GameObject Magnum;
	public GameObject MachineGun;
	public GameObject Shotgun;
	public GameObject MiniGun;

	/// <summary>
	/// Holds the same instances as the four type fields below, so Contains and IndexOf match by
	/// reference.
	/// </summary>
	private List<WeaponType> collectedWeapons; // we are not going to have all weapons in the game after all, have to accomodate lists which would be able to accept any amount of weapons
	private int currentWeaponIndex;
	// a reference to every possible weapon type
	private WeaponType magnumType;
	private WeaponType machineGunType;
	private WeaponType shotgunType;
	private WeaponType miniGunType;
	//set up delay for feeding time, we want to cool down our weapons if they are fired
	// time between firing new bullet (read from weapon type)
	private float fireDelay;

	/// <summary>
	/// Every gun starts hidden, and the magnum is then added, so after Awake the list holds one gun
	/// and the index is 0.
	/// </summary>
	private void Awake()
	{
		collectedWeapons = new List<WeaponType>(); // initialize at start
		// get each of the weapons off of the referenced weapon objects
		magnumType = this.Magnum.GetComponentInChildren<Magnum>(); 
		magnumType.HideWeapon(); // not show up at start

		machineGunType = this.MachineGun.GetComponentInChildren<MachineGun>(); // find the machinegun
		machineGunType.HideWeapon(); // hide this until we need it later!

		shotgunType = this.Shotgun.GetComponentInChildren<Shotgun>(); // find the shotgun
		shotgunType.HideWeapon(); // hide this until we need it later!

		miniGunType = this.MiniGun.GetComponentInChildren<MiniGun>(); // find the minigun
		miniGunType.HideWeapon(); //will not be equiped for a while

		// Set before AddWeapon so GetSelectedWeapon returns null and no gun is hidden before one
		// exists.
		currentWeaponIndex = -1; // no weapon selected yet

		//store the magnum and make sure its shown by default
		AddWeapon (magnumType);
	}
	
	public bool HasWeapon(WeaponType type) // quickly check if a player has a specific weapon based on what was imput
	{
		WeaponType checkType = null; // the weapon matching the passed type
		// Only the enum value of the passed object is used, and it is mapped to this selector's
		// own instance.
		switch (type.type) 
		{
			case WeaponsSelector.WeaponTypes.Magnum:
				checkType = magnumType;
				break;
			
			case WeaponsSelector.WeaponTypes.MachineGun:
				checkType = machineGunType;
				break;
			
			case WeaponsSelector.WeaponTypes.Shotgun:
				checkType = shotgunType;
				break;
			case WeaponsSelector.WeaponTypes.MiniGun:
				checkType = miniGunType;
				break;
		}

		if (checkType == null) // in case the passed type is not recognized, will return this instead
		{
			return false;
		}
		return collectedWeapons.Contains(checkType); // checks if the weapon is in the players currently owned list

	}
	public WeaponType GetSelectedWeapon()
	{
		// A value of -1 means nothing is selected. An out-of-range index also gives null here
		// rather than throwing.
		if (currentWeaponIndex < 0 || currentWeaponIndex >= collectedWeapons.Count) // negative or we reached limit of our collected weapons
		{
			return null; // do not break anything by accident, dont check anything!
		}

		return collectedWeapons [currentWeaponIndex];
	}
	/// <summary>
	/// Wraps from the last gun to the first. With three guns, index 2 becomes 3, which resets to 0.
	/// It needs a gun to be selected already.
	/// </summary>
	public void NextWeapon() // user uses scroll wheel for getting weapons
	{
		GetSelectedWeapon ().HideWeapon (); // hide the currently selected weapon

		currentWeaponIndex++; //next weapon!
		// check if it has gone past the end of the list
		int totalCollectedWeapons = collectedWeapons.Count; // just to count the amount in the list
		if (currentWeaponIndex >= totalCollectedWeapons) // too far
		{
			currentWeaponIndex = 0; // start at the beginning of the list
		}
		GetSelectedWeapon ().ShowWeapon (); // show the newly selected weapon
	}
	//need a previous weapon too
	public void PrevWeapon() // user uses scroll wheel for getting weapons
	{
		GetSelectedWeapon ().HideWeapon (); // hide the currently selected weapon
		
		currentWeaponIndex--; //previous weapon!
		// check if it has gone below zero
		int totalCollectedWeapons = collectedWeapons.Count; // just to count the amount in the list
		if (currentWeaponIndex < 0) // went below zero
		{
			currentWeaponIndex = totalCollectedWeapons - 1; // wrap to the end of the list
		}
		GetSelectedWeapon ().ShowWeapon (); // show the newly selected weapon
	}
	/// <summary>
	/// Nothing happens until the cooldown from the last shot runs out. The shot event is raised
	/// once per fired bullet.
	/// </summary>
	public void FireWeapon(float dmgMultiplier)
	{
		//make sure enough time has passed before firing weapon
		if (fireDelay > 0) // still cooling down
		{
			// dont fire if its not ready
			return;
		}

		// A disabled selector is switched back on before firing, and the gun visibility is then
		// resynced to the selection.
		if (!gameObject.active)
		{
			gameObject.SetActive(true);
			ActivateCorrectWeapon ();
		}

		WeaponType theWeapon = GetSelectedWeapon(); 

		// animation stuff

		if (PlayerAnimation) // just to make sure its actually there
		{
			PlayerAnimation.Stop(); // end the former animation
			// Played at the inverse of the fire interval, so one shot's animation fits its interval.
			PlayerAnimation[theWeapon.PlayFireAnimation].speed = 1 / theWeapon.FireRateInterval;
			PlayerAnimation.Play(theWeapon.PlayFireAnimation);
		}
		GetSelectedWeapon ().FireBullet (dmgMultiplier); // to increse damage

		// Raising the event throws if no listener has subscribed.
		BulletShot ();

		// FixedUpdate counts this down. With an interval of 0.5 and a fixed step of 0.02, the next
		// shot is allowed after 25 steps.
		fireDelay = theWeapon.FireRateInterval; // reset the delay
	}




	public void FixedUpdate() // count down the fire delay on the fixed update
	{
		// The value keeps going below zero while idle, which has no effect because any value at or
		// below zero allows firing.
		fireDelay -= Time.fixedDeltaTime; // subtract the fixed time between frames
	}

	public void SelectWeapon(WeaponType type)
	{
		if (GetSelectedWeapon()) // if we got something
		{
			GetSelectedWeapon ().HideWeapon (); // hide the currently selected weapon
		}
		WeaponType theWeapon = null; 
		// find the weapon matching the passed type
		switch (type.type)
			{
			case WeaponsSelector.WeaponTypes.Magnum:
				theWeapon = magnumType;
				break;
				
			case WeaponsSelector.WeaponTypes.MachineGun:
				theWeapon = machineGunType;
				break;
				
			case WeaponsSelector.WeaponTypes.Shotgun:
				theWeapon = shotgunType;
				break;
			case WeaponsSelector.WeaponTypes.MiniGun:
				theWeapon = miniGunType;
				break;
			}

		if (theWeapon == null) // in case the passed type is not recognized
		{
			return;
		}

		// IndexOf returns -1 for a gun that has not been collected, which leaves nothing selected
		// and nothing shown.
		currentWeaponIndex = collectedWeapons.IndexOf(theWeapon); // any old weapon we currently have, throw a check at it!
		Debug.Log ("Weapon index: " + currentWeaponIndex);
		if (GetSelectedWeapon())
		{
			// only if we are accually selecting one, a current
			GetSelectedWeapon ().ShowWeapon (); // show the one that is proper for a change in weapons
		}
	}
		
	// used to tell which new weapons were now part of the collection of guns
	public void AddWeapon(WeaponType type)
	{
		//hide the currently selected weapon
		if (GetSelectedWeapon())
		{
			//hide it
			GetSelectedWeapon().HideWeapon(); 
		}
		// Duplicates are not rejected. Adding a gun twice lists it twice, and IndexOf then selects
		// the first copy.
		WeaponType weapon;

		switch (type.type)
		{
			case WeaponsSelector.WeaponTypes.Magnum:
				weapon = magnumType;
				break;
			
			case WeaponsSelector.WeaponTypes.MachineGun:
				weapon = machineGunType;
				break;
			
			case WeaponsSelector.WeaponTypes.Shotgun:
				weapon = shotgunType;
				break;
			case WeaponsSelector.WeaponTypes.MiniGun:
				weapon = miniGunType;
				break;
			
			// On an unknown type, the list and selection stay as they were, and the hidden gun is
			// shown again.
			default:
				if (GetSelectedWeapon())
				{
					//show the current weapon again even though we tried to show a weird thing.
					GetSelectedWeapon().ShowWeapon();
				}
				
				return;
		}
		//add the weapon to the list
		collectedWeapons.Add(weapon);
		
		//select it
		currentWeaponIndex = collectedWeapons.IndexOf(weapon);
		
		//make it active
		if (GetSelectedWeapon())
		{
			GetSelectedWeapon().ShowWeapon();
		}
	}
	/// <summary>
	/// Hides all four guns and then shows only the selected one. This needs a selection to exist.
	/// </summary>
	public void ActivateCorrectWeapon()
	{
		magnumType.HideWeapon();
		machineGunType.HideWeapon();
		shotgunType.HideWeapon();
		miniGunType.HideWeapon();
		
		GetSelectedWeapon().ShowWeapon();
	}
}
