using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created static singleton holding the players in play; players register themselves in
/// Start and unregister when destroyed.
/// </summary>
public class PlayerController
{
	private List<Player> players;
	private static PlayerController defaultController;

	public PlayerController()
	{
		players = new List<Player>();
	}

	public static PlayerController DefaultController
	{
		get
		{
			if (defaultController == null) defaultController = new PlayerController();
			return defaultController;
		}
	}

	public void RegisterPlayer(Player player)
	{
		players.Add(player);
	}

	public void UnregisterPlayer(Player player)
	{
		players.Remove(player);
	}

	public List<Player> Players
	{
		get
		{
			return players;
		}
	}

	/// <summary>
	/// A random registered player, or null when there is none.
	/// </summary>
	public Player RandomPlayer
	{
		get
		{
			if (players.Count == 0)
				return null;
			return players[Random.Range(0, players.Count)];
		}
	}
}
