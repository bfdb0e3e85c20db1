/*
 * One location menu entry; LocationWindowMenu shows it once the location reaches requiredLevel.
 */
using System;
using UnityEngine;

[Serializable]
public class LocationMenu
{
	public string menuName;

	public string menuID;

	public Sprite menuIcon;

	public int requiredLevel;
}
