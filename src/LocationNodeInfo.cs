/*
 * Base scriptable data for a map node, subclassed by the inn and shopping nodes: display text,
 * icons, suggested level, skill requirements, target menu and mastery settings. GatherableNodeItem
 * pairs an item with a high-quality variant and a gathering chance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocationNodeInfo : ScriptableObject
{
	public string displayName;

	[TextArea]
	public string nodeDescription;

	public Sprite nodeIcon;

	public Sprite nodeEventImage;

	public int suggestedLevel;

	public List<SkillRequirement> skillRequirements;

	public bool entryOnFullInventory;

	public string gotoMenuID;

	public bool hasMasteryLevel;

	public float masteryBonusStatPerLevel = 0.05f;
}
[Serializable]
public class GatherableNodeItem
{
	public ItemInfo item;

	public ItemInfo highQualityItem;

	public float gatheringChance;
}
