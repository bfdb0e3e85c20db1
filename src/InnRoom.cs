/*
 * Serializable settings for one inn room, listed by LocationInnNodeInfo.
 */
using System;

[Serializable]
public class InnRoom
{
	public string innRoomName;

	public int lifeRestoreAmount;

	public int currencyCost;

	public bool restoresNegativeEffects;
}
