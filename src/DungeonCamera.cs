/*
 * Third-person camera that follows a player at a fixed offset and can make scripted one-second
 * moves. Start finds a Player when none is assigned and registers itself as that player's
 * cameraFollower. While lookatPlayer is true, LateUpdate eases the camera toward the player.
 * LookAtPoint clears that flag so MoveToLocation drives the transform alone. LookAtPlayer runs
 * ReturnToPlayer, which sets the flag again once the camera arrives.
 */
using System.Collections;
using UnityEngine;

public class DungeonCamera : MonoBehaviour
{
    public	Player		playerToFollow;
    public	GameObject	target;
    public	Vector3		offset;
    /// <summary>
    /// Smoothed aim point, which starts at the zero vector, so the first frames turn from there
    /// toward the player.
    /// </summary>
    private Vector3		oldLookAt;
    public	float		damping = 1;

    private bool	lookatPlayer = true;

    public bool IsLookingAtPlayer {
        get { return this.lookatPlayer; }
    }

    void Start()
    {
        if (this.playerToFollow == null) {
            var player = FindObjectOfType(typeof(Player)) as Player;
            if (player != null) {
                this.playerToFollow = player;
            }
        }
        this.playerToFollow.cameraFollower = this;
    }

    void LateUpdate()
    {
        if (lookatPlayer) {
            if (this.playerToFollow == null) {
                return;
            }
            var desiredPosition = this.playerToFollow.transform.position + offset;
            // Each frame the camera closes a fraction deltaTime × damping of the remaining gap:
            // with damping 1 at 50 fps that is 2% per frame, a lag that shrinks as it nears.
            var position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * damping);
            transform.position = position;

            // The aim point eases separately at ten times deltaTime, 20% per frame at 50 fps, so
            // turning reacts faster than moving.
            var lookAt = Vector3.Lerp(this.oldLookAt, this.playerToFollow.transform.position, Time.deltaTime * 10.0f);
            this.transform.LookAt(lookAt);
            this.oldLookAt = lookAt;
        }
    }

    public void LookAtPlayer()
    {
        StartCoroutine(this.ReturnToPlayer());
    }

    private IEnumerator ReturnToPlayer()
    {
        var startPosition = transform.position;
        var startOrientation = transform.rotation;

        var duration = 1.0f;
        var timing = 0.0f;
        while (timing < duration) {
            // The goal is recomputed every frame because the player may still be moving. LookAt
            // from the desired spot yields the goal rotation, and the transform is put back before
            // blending.
            var desiredPosition = this.playerToFollow.transform.position + offset;
            var currentPosition = this.transform.position;
            var currentRotation = this.transform.rotation;
            this.transform.position = desiredPosition;
            this.transform.LookAt(this.playerToFollow.transform.position);
            var goal = this.transform.rotation;
            this.transform.position = currentPosition;
            this.transform.rotation = currentRotation;

            timing += Time.deltaTime;
            // Clamping makes the last step use progress exactly 1, so the camera lands on the goal
            // pose after about one second.
            if (timing > duration) {
                timing = duration;
            }
            var progress = timing / duration;
            this.transform.position = Vector3.Lerp(startPosition, desiredPosition, progress);
            this.transform.rotation = Quaternion.Slerp(startOrientation, goal, progress);

            yield return 0;
        }
        this.lookatPlayer = true;
    }

    public void LookAtPoint(Vector3 point, Vector3 fromPosition)
    {
        this.lookatPlayer = false;
        StartCoroutine(this.MoveToLocation(point, fromPosition));
    }

    private IEnumerator MoveToLocation(Vector3 point, Vector3 newPosition)
    {
        var startPosition = this.transform.position;
        var startOrientation = this.transform.rotation;
        // Unlike ReturnToPlayer, the end rotation is computed only once, since the point and the
        // position are fixed.
        this.transform.position = newPosition;
        this.transform.LookAt(point);
        var finalOrientation = this.transform.rotation;
        this.transform.position = startPosition;
        this.transform.rotation = startOrientation;

        var duration = 1.0f;
        var timing = 0.0f;
        while (timing < duration) {
            timing += Time.deltaTime;
            if (timing > duration) {
                timing = duration;
            }
            var progress = timing / duration;
            this.transform.position = Vector3.Lerp(startPosition, newPosition, progress);
            this.transform.rotation = Quaternion.Slerp(startOrientation, finalOrientation, progress);

            yield return 0;
        }
    }
}
