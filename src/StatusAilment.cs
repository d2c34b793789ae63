/*
 * Base for enemy ailments: Do attaches, Undo removes, and UpdateAilment ticks, doing nothing by
 * default.
 */
using System;
using UnityEngine;

public abstract class StatusAilment {
	public String ailmentName;
	public virtual void UpdateAilment(float dt) {}
	public abstract void Do(Enemy enemy);
	public abstract void Undo(Enemy enemy);
}
