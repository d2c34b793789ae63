/*
 * Shop display in which each upgrade is a named child carrying an IUpgradeCommand. Start registers
 * those children with display labels and gives each a BoxCollider. Selection moves by index in
 * registration order. The chosen item is highlighted by swapping in upgradeMaterial, and its old
 * material is kept for restoring. Price, name, purchase and equipped checks go to the selected
 * item's command.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeVan : MonoBehaviour {
	public Transform cameraAnchorPoint;
	public Transform cameraLookatPoint;
	/// <summary>
	/// Keyed by child name; upgradeList holds the same objects in registration order for
	/// index-based selection.
	/// </summary>
	public Dictionary<string, GameObject> upgrades = new Dictionary<string, GameObject>();
	
	private List<GameObject> upgradeList = new List<GameObject>();
	private Material baseMaterial;
	public Material upgradeMaterial;
	public GameObject selectedUpgrade;
	private int currentIndex;
	private MeshRenderer litUpgrade;
	
	/// <summary>
	/// Returns the BoxCollider that Start added to the highlighted item, or null when nothing is
	/// lit.
	/// </summary>
	public BoxCollider LitUpgrade {
		get {
			if (litUpgrade != null) {
				return litUpgrade.GetComponent<BoxCollider>();
			}
			else {
				return null;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		// Start assumes both anchor children exist; a missing one makes FindChildWithName return
		// null, and reading .transform then throws.
		cameraAnchorPoint = FindChildWithName("CameraAnchorPoint").transform;
		cameraLookatPoint = FindChildWithName("CameraLookatPoint").transform;

		AddUpgrade("Gun_01", FindChildWithName("Gun_01"), "MAGNUM");
		AddUpgrade("Gun_02", FindChildWithName("Gun_02"), "UZI");
		AddUpgrade("Gun_03", FindChildWithName("Gun_03"), "SHOTGUN");
		AddUpgrade("Gun_04", FindChildWithName("Gun_04"), "MINIGUN");
		AddUpgrade("Special_Ability_03", FindChildWithName("Special_Ability_03"), "SEARCHLIGHTS");
		AddUpgrade("Special_Ability_04", FindChildWithName("Special_Ability_04"), "LIGHTSHIELD");
		AddUpgrade("Character_Ability_01", FindChildWithName("Character_Ability_01"), "SPEED x2");
		AddUpgrade("Character_Ability_02", FindChildWithName("Character_Ability_02"), "HEALTH");
		AddUpgrade("Character_Ability_03", FindChildWithName("Character_Ability_03"), "DAMAGE x2");
		// Flashlight items get empty labels, so their names come from the special itself.
		AddUpgrade("Flashlight_01", FindChildWithName("Flashlight_01"), string.Empty);
		AddUpgrade("Flashlight_02", FindChildWithName("Flashlight_02"), string.Empty);
		AddUpgrade("Flashlight_03", FindChildWithName("Flashlight_03"), string.Empty);
		AddUpgrade("Flashlight_04", FindChildWithName("Flashlight_04"), string.Empty);

		foreach(GameObject go in upgrades.Values) {
			go.AddComponent<BoxCollider>();
		}
		this.currentIndex = 0;
	}
	
	public void AddUpgrade(string name, GameObject go, string upgradeName) {
		upgrades[name] = go;
		upgradeList.Add(go);
		IUpgradeCommand command = go.GetComponent<IUpgradeCommand>();
		if (command != null) {
			command.upgradeName = upgradeName;
		}
	}
	
	public void SelectNext() {
		currentIndex++;
		// Wraps by the dictionary's count, which matches upgradeList only while each name is added
		// once.
		if (currentIndex >= upgrades.Values.Count) {
			currentIndex = 0;
		}
	}
	
	public void SelectPrev() {
		currentIndex--;
		if (currentIndex < 0) {
			currentIndex = upgrades.Values.Count - 1;
		}
	}
	
	public void SetSelected() {
		GameObject go = upgradeList[currentIndex];
		
		if (litUpgrade == go) {
			return;
		}
		
		// Only one item is lit at a time: the previous one gets back the material saved when it
		// was lit.
		if (litUpgrade != null) {
			litUpgrade.material = baseMaterial;
		}
		this.selectedUpgrade = go;
		
		MeshRenderer mesh = go.GetComponent<MeshRenderer>();
		baseMaterial = mesh.material;
		mesh.material = upgradeMaterial;
		
		this.litUpgrade = mesh;
	}
	
	public GameObject FindChildWithName(string name) {
		// The search includes inactive objects and this object itself, and the first match in that
		// order wins.
		Component[] children = GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform child in children) {
			if (child.gameObject.name == name) {
				return child.gameObject;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Hightlights the upgrade.
	/// </summary>
	/// <param name='upgradeName'>
	/// Upgrade name.
	/// </param>
	public void LightUpgrade(string upgradeName) {
		// Unknown names throw KeyNotFoundException; selectedUpgrade and currentIndex are left
		// unchanged.
		GameObject go = upgrades[upgradeName];
		
		if (litUpgrade == go) {
			return;
		}
		
		if (litUpgrade != null) {
			litUpgrade.material = baseMaterial;
		}
		
		MeshRenderer mesh = go.GetComponent<MeshRenderer>();
		baseMaterial = mesh.material;
		mesh.material = upgradeMaterial;
		
		this.litUpgrade = mesh;
	}

	/// <summary>
	/// Returns 0 when nothing is selected and -1 when the item has no command. Commands themselves
	/// may also return -1 or -2.
	/// </summary>
	public int SelectedPrice(Player player) {
		if (selectedUpgrade == null)
			return 0;
		
		IUpgradeCommand command = selectedUpgrade.GetComponent<IUpgradeCommand>();
		if (command != null) {
			return command.GetPrice(player);
		}
		return -1;
	}

	public string SelectedName() {
		if (selectedUpgrade == null)
			return string.Empty;
		
		IUpgradeCommand command = selectedUpgrade.GetComponent<IUpgradeCommand>();
		if (command != null) {
			return command.GetName();
		}
		else {
			return "Unknown";
		}
	}

	/// <summary>
	/// Expects SetSelected to have run first, because selectedUpgrade is used without a null check.
	/// </summary>
	public bool SelectedAction(Player player){
		IUpgradeCommand command = selectedUpgrade.GetComponent<IUpgradeCommand>();
		
		if (command != null) {
			return command.ApplySpecial(player);
		}

		return false;
	}
	
	public bool IsSelectedUpgradeEquipped(Player player) {
		IUpgradeCommand command = selectedUpgrade.GetComponent<IUpgradeCommand>();
		
		if (command != null) {
			return command.IsEquipped(player);
		}
		
		return false;
	}
}
