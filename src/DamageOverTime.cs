/*
 * Status ailment that damages its enemy at a fixed interval and then removes itself, by name, from
 * that enemy once its total time has passed.
 */
using System;
using UnityEngine;

public class DamageOverTime : StatusAilment {
	public int damage;
	public float dotTime;
	public int dmgTime;
	
	private Enemy parent;
	private float dotTimer = 0.0f;
	private float dmgTimer = 0.0f;

	public DamageOverTime(String name, int dmg, float dotT, int dmgT, Enemy parent) {
		damage = dmg;
		ailmentName = name;
		dotTime = dotT;
		dmgTime = dmgT;
		this.parent = parent;
	}
	
	/// <summary>
	/// Both checks are strict, and the damage check runs first. With dotTime 1, dmgTime 5 and dt
	/// 0.5, damage lands at 1.5, 3.0 and 4.5 s, and removal comes at 5.5 s.
	/// </summary>
	public override void UpdateAilment(float dt) {
		dmgTimer += dt;
		dotTimer += dt;
		if (dotTimer > dotTime) {
			parent.TakeDamage(null, damage);
			dotTimer = 0.0f;
		}
	
		if (dmgTimer > dmgTime) {
			dmgTimer = 0.0f;
			Undo(parent);
		}
	}

	public override void Do(Enemy enemy) {
		parent = enemy;
	}
	
	public override void Undo(Enemy enemy) {
		enemy.RemoveAilmentWithName(ailmentName);
	}
}
