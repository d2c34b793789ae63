/*
 * Pooled enemy that chases players, hurts any it touches and dies when its hit points run out.
 * OnSpawned resets its state, registers with EnemyController and starts retargeting every half
 * second; Kill and OnDespawned unregister it. FixedUpdate ticks status ailments, refreshes a glow
 * shown while the enemy faces away from the camera, plays ambient sounds, attacks players in range
 * and drives animation. TakeDamage flashes the mesh, plays an impact sound and shows HUD numbers.
 * At zero hit points it awards points and returns the enemy to the Enemies pool.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    public		int			hitPoints = 10;
    protected	NavMeshAgent	navMeshAgent;
    /// <summary>
    /// The agent's prefab speed, read in Awake, around which subclasses modulate.
    /// </summary>
    protected	float			baseSpeed;
    public		ParticleSystem	hitParticleSystemPrefab;
    public		ParticleSystem	deathParticleSystemPrefab;
    public		AudioClip[]		impactSound;
    public		AudioClip[]		enemySounds;
    public delegate void EnemyDestroyedDelegate(Enemy enemy);

    public EnemyDestroyedDelegate OnEnemyDestroyed;
    private int 				currentHitPoints = 10;
    public		int				pointsForKill = 100;
    public		Color			collideColor = new Color (1, 1, 1, 1);
    private		Color			oldColor;
    private		Color			backColor = new Color(0.05882353f, 0.05882353f, 0.05882353f, 1);

    private	SkinnedMeshRenderer	meshRenderer;

    private List<StatusAilment>	statusAilments = new List<StatusAilment>();
    private List<StatusAilment>	statusToRemove = new List<StatusAilment>();

    private	bool	behind;

    public void AddStatusAilment(StatusAilment ailment)
    {
		if (!this.statusAilments.Contains (ailment)) {
			this.statusAilments.Add (ailment);
		}
    }

    public void RemoveAilmentWithName(string name)
    {
        // Only the first ailment with a matching name is queued. FixedUpdate removes it after its
        // own loop over statusAilments, so that list never changes while it is being enumerated.
        foreach (var status in this.statusAilments) {
            if (status.ailmentName == name) {
                this.statusToRemove.Add(status);
                break;
            }
        }
    }

    private T FindChildOfType<T>() where T : Component
    {
        // Inactive children are searched too; the first match is returned, or null if there is
        // none.
        var results = GetComponentsInChildren(typeof(T), true);
        return results.Length > 0 ? results[0].GetComponent<T>() : null;
    }

    public IEnumerator FlashEnemy()
    {
        if (this.meshRenderer != null) {
            this.meshRenderer.material.SetColor("_Emission", this.collideColor); 
            yield return new WaitForSeconds(0.05f);
            this.meshRenderer.material.SetColor("_Emission", this.oldColor);  
        }
    }

    public virtual void Awake()
    {
        this.navMeshAgent = GetComponent<NavMeshAgent>();
        this.meshRenderer = FindChildOfType<SkinnedMeshRenderer>();
        // The emission colour is recorded once here and restored after each flash.
        this.oldColor = this.meshRenderer.material.GetColor("_Emission");
        this.baseSpeed = this.navMeshAgent.speed;
    }

    public virtual void OnSpawned()
    {
        this.currentHitPoints = this.hitPoints;
        EnemyController.Instance.RegisterEnemy(this);
        this.OnEnemyDestroyed = null;
        this.statusAilments.Clear();
        this.statusToRemove.Clear();

        animation.Play("idle");

        this.InvokeRepeating("UpdateTargetLocation", 0, 0.5f);

        // The dot product of the flattened camera and enemy forward vectors is the cosine of the
        // angle between them. Above 0.25, within about 75°, the enemy faces away from the camera
        // and its back glows. Facing 60° apart gives 0.5, so that counts as behind.
        var camDir = Camera.mainCamera.transform.forward;
        camDir.y = 0;
        camDir.Normalize();
        var enDir = this.transform.forward;
        enDir.y = 0;
        enDir.Normalize();
        var d = Vector3.Dot(camDir, enDir);
        var isBehind = d > 0.25f;
        if (isBehind) {
            StartCoroutine(this.GlowBackstabbingEnemy(0.0f, 1.0f));
        } else {
            StartCoroutine(this.GlowBackstabbingEnemy(1.0f, 0.0f));
        }
        this.meshRenderer.material.SetColor("_Emission", oldColor);
        this.behind = isBehind;
    }

    public void OnDespawned()
    {
        CancelInvoke("UpdateTargetLocation");
        EnemyController.Instance.UnregisterEnemy(this);
    }

    private IEnumerator GlowBackstabbingEnemy(float fromAlpha, float toAlpha)
    {
        var duration = 0.7f;
        var time = 0.0f;
        if (this.meshRenderer != null) {
            while (time < duration) {
                // Clamping gives a last step with progress 1, so the glow ends exactly at toAlpha
                // after 0.7 s; halfway through, alpha is midway between the two.
                time += Time.deltaTime;
                if (time > duration) {
                    time = duration;
                }
                var progress = time / duration;
                var alpha = Mathf.Lerp(fromAlpha, toAlpha, progress);
                var newColor = this.backColor * alpha;
                this.meshRenderer.material.SetColor("_Emission", newColor);
                yield return null;
            }
        }
        yield return null;
    }

    private void CheckEnemyBehindPlayer()
    {
        var camDir = Camera.mainCamera.transform.forward;
        camDir.y = 0;
        camDir.Normalize();
        var enDir = this.transform.forward;
        enDir.y = 0;
        enDir.Normalize();
        var d = Vector3.Dot( camDir, enDir );
        // This threshold is lower than the 0.25 used at spawn. A fade starts only when the state
        // flips, so each change triggers one fade.
        var isBehind = d > 0.1f;
        if (this.behind != isBehind) {
            if (this.behind) {
                this.StartCoroutine(this.GlowBackstabbingEnemy(1.0f, 0.0f));
            } else {
                this.StartCoroutine(this.GlowBackstabbingEnemy(0.0f, 1.0f));
            }
        }
        this.behind = isBehind;
    }

    public virtual void FixedUpdate()
    {
        foreach (var a in this.statusAilments) {
            a.UpdateAilment(Time.deltaTime);
        }
        foreach (var s in this.statusToRemove) {
            this.statusAilments.Remove(s);
        }
        this.statusToRemove.Clear();

        this.CheckEnemyBehindPlayer();

        if (!audio.isPlaying) {
            // When the ambient sound ends, a random clip follows. Integer Random.Range excludes
            // its upper bound, so the index stays within enemySounds.
            var randomindex = Random.Range(0, enemySounds.Length);
            audio.clip = enemySounds[randomindex];
            audio.loop = false;
            audio.Play();
        }

        /*checks if an player is getting in reach of the enemy to take damage*/
        foreach (var player in PlayerController.DefaultController.Players.Where(player => this.IsPlayerInDamageRange(player) && !player.IsInvincible && !player.isPaused && !player.IsDeath())) {
            // This runs every physics step, so a player who stays in range is attacked again each
            // step unless invincible, paused or dead.
            this.Attack(player);
        }
        if (this.navMeshAgent.velocity.sqrMagnitude > 0) {
			if ( animation.clip.name != "Run" && animation[ "Run" ] != null ) {
            	animation.CrossFade("Run");
			} else if( animation.clip.name != "idle" ) {
				animation.CrossFade("idle");
			}
        }
    }

    /*attacks a player and causes damage*/
    protected void Attack(Player player)
    {
        player.TakeDamage();
        animation.Play("Attack");
        animation.PlayQueued("idle");
    }

    /*makse enemy take some damge*/
    public void TakeDamage(Player attacker, int damage)
    {
        // An enemy already at zero hit points ignores further hits, so it cannot be killed or
        // scored twice.
        if (this.currentHitPoints <= 0) {
            return;
        }

        this.StartCoroutine(this.FlashEnemy());


        int randomIndex = Random.Range(0, impactSound.Length);
        audio.clip = impactSound[randomIndex];


        // The impact sound plays from its own GameObject at the enemy's position and is destroyed
        // after the clip's length, apart from this enemy's lifetime.
        var source = new GameObject();
        source.transform.position = this.transform.position;
        source.AddComponent("AudioSource");
        source.audio.clip = this.audio.clip;
        source.audio.loop = false;
        source.audio.Play();
        Destroy(source, source.audio.clip.length);



        this.currentHitPoints -= damage;

        // Damage with no source (null attacker) shows on any player's HUD and credits nobody.
        var gameHud = (attacker != null ? attacker : PlayerController.DefaultController.RandomPlayer).GetComponentInChildren<PlayerControls>().gameHUD;
        gameHud.DisplayDamage(transform.position + new Vector3(0, 1, 0), damage);

        // The kill is reported before Kill despawns the enemy. Points and score text go only to a
        // non-null attacker.
        if (this.currentHitPoints <= 0) {
            Kongregate.SubmitKill(1);
            Kill();
            if (attacker != null) {
                attacker.AwardPoints(this.pointsForKill);
                gameHud.DisplayScore(this.transform.position + new Vector3(0, 4.5f, 0), this.pointsForKill, attacker.scoreMultiplier);
            }
        } else {
            this.PlayParticleEffect(this.hitParticleSystemPrefab);
        }
    }



	/*returns wheter a player is in enemy reach*/   
    private bool IsPlayerInDamageRange(Player player)
    {
        // Distance is measured centre to centre, minus the player's hitRadius. Distance 1.5 with
        // hitRadius 2 gives -0.5, which is in range.
        var distanceOutsideHitRadius = (transform.position - player.transform.position).magnitude - player.hitRadius;
        return (distanceOutsideHitRadius < 0);
    }

    private void UpdateTargetLocation()
    {
        // A random player is picked on each half-second call, so with several players the target
        // can switch.
        var player = PlayerController.DefaultController.RandomPlayer;
        this.navMeshAgent.SetDestination(player.transform.position);
    }

    /*called when enemy health <= 0*/
    private void Kill()
    {
        // Subscribers hear of the death before the effect plays and before the enemy is
        // unregistered and returned to the pool.
        if (OnEnemyDestroyed != null) {
            OnEnemyDestroyed(this);
        }
        PlayParticleEffect(this.deathParticleSystemPrefab);
        EnemyController.Instance.UnregisterEnemy(this);
		PoolManager.Pools["Enemies"].Despawn(this.transform);
    }

    /*shows hit animations*/
    private void PlayParticleEffect(ParticleSystem particleSystem)
    {
        var player = PlayerController.DefaultController.RandomPlayer;


        // The effect takes a random player's rotation and is destroyed once its duration has
        // passed.
        var ps = (ParticleSystem)Instantiate(particleSystem, transform.position, player.transform.rotation);
        ps.Play();
        Destroy(ps.gameObject, ps.duration);
    }

    public virtual void OnDestroy()
    {
        
    }

    public void SetPosition(Vector3 position)
    {
        // The agent is off while the transform moves, so it does not hold the enemy at its old
        // spot; re-enabling starts it from the new position.
        this.navMeshAgent.enabled = false;
        this.transform.position = position;
        this.navMeshAgent.enabled = true;
    }
}
