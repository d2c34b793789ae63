/*
 * Declares five enemy kinds as a serializable enum, numbered zero to four.
 */
using UnityEngine;

[System.Serializable]
public enum EnemyType
{
	Enemy1,
	Enemy2,
	Enemy3,
	Enemy4,
	Enemy5
}
