/*
 * Base for specials a player activates: Do applies the effect, UpdateSpecial advances it each tick
 * and Undo ends it; by default a special has no limited duration.
 */
using UnityEngine;

public abstract class AdvancedSpecial : Special {

	public virtual bool HasLimitedDuration { get { return false; } }
	public virtual float TotalDuration { get { return 0; } }
	public virtual float TimeLeft { get { return 0; } }
		
	public abstract void UpdateSpecial(float dt);
	
	public abstract bool Do(Player player);
	
	public abstract void Undo(Player player);
}
