using System.Collections.Generic;
using UnityEngine;

public class MasteryManager : Singleton<MasteryManager>
{
	public List<Color> masteryColors;

	/// <summary>
	/// Picks one color per band of 25 mastery levels, such as level 60 giving masteryColors[2].
	/// </summary>
	public Color GetMasteryColor(int nodeMasteryLevel)
	{
		int index = nodeMasteryLevel / 25;
		return masteryColors[index];
	}
}
