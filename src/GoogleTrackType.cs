/*
 * Declares three tracking kinds as an enum, numbered zero to two.
 */
using UnityEngine;

public enum GoogleTrackType
{
	GALevel,
	GAEvent,
	GATiming
}
