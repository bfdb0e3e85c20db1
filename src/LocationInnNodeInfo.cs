/*
 * Node asset that adds a list of inn rooms to LocationNodeInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LocationInnNodeInfo", menuName = "ScriptableObjects/LocationInnNodeInfo")]
public class LocationInnNodeInfo : LocationNodeInfo
{
	public List<InnRoom> innRooms;
}
