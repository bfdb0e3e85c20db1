/*
 * Drives one slot in the title screen's save list. LoadFileOnButton works out the slot number from
 * the button's position and the current page, then finds the main or backup save file. It reads
 * that file's XML to show the main character, guild name, play time and world settings, or falls
 * back to a new-game look. PressButton uses the same lookup. In delete mode it asks for
 * confirmation on an existing file; otherwise it loads that save or starts a fresh one and opens
 * the matching menu.
 */
using System.Xml.Linq;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TitleLoadFileButton : MonoBehaviour
{
	private int saveFileNumber;

	public Image buttonBackground;

	public Image saveIcon;

	public TextMeshProUGUI fileDescriptionText;

	public TextMeshProUGUI fileNumberText;

	public ViewWorldSettingsButton worldSettingsButton;

	public Color noSaveColor;

	public Color saveColor;

	public Color finishedSaveColor;

	public Sprite newGameIcon;

	public Sprite loadGameIcon;

	public Sprite finishedGameIcon;

	private string saveInfo;

	public void PressButton()
	{
		string saveFilePath = GetSaveFilePath();
		// In delete mode, pressing an empty slot does nothing.
		if (Singleton<MenuManager>.Instance.titleMenu.GetDeleteMode())
		{
			if (saveFilePath != null)
			{
				Singleton<MenuManager>.Instance.titleMenu.ButtonOpenDeleteConfirmationPanel(saveFileNumber, fileDescriptionText.text);
			}
		}
		else
		{
			// Set before either branch so that the load or the new-game setup below works on this
			// slot.
			Singleton<SaveManager>.Instance.SetSaveFileNumber(saveFileNumber);
			if (saveFilePath != null)
			{
				Singleton<SaveManager>.Instance.LoadGame();
				Singleton<TownManager>.Instance.RestockTown();
				Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", 0);
				Singleton<MenuManager>.Instance.transitionBackground.Flash();
				Singleton<MenuManager>.Instance.SetSaveFileStatus(true);
				Singleton<SaveFile>.Instance.UpdateAllCharacters();
				Singleton<AchievementManager>.Instance.CheckSteamAchievements();
			}
			else
			{
				// No save exists, so a fresh save is initialized and the player goes to world
				// settings, which start at their defaults, with the character and guild creation
				// menus reset.
				Singleton<SaveFile>.Instance.Initialize();
				Singleton<TownManager>.Instance.RestockTown();
				Singleton<SaveInitializationLinkHelper>.Instance.WorldSettingsMenu.ButtonDefaultSettings();
				Singleton<SaveInitializationLinkHelper>.Instance.CharacterCreationMenu.Initialize();
				Singleton<SaveInitializationLinkHelper>.Instance.GuildCreationMenu.Initialize();
				Singleton<MenuManager>.Instance.GoToMenu("WorldSettingsMenu", 0);
			}
			Singleton<MenuManager>.Instance.dungeonSelectMenu.SetLastMainButtonPress(0);
		}
	}

	public void LoadFileOnButton()
	{
		// There are five slots per page: the third button (index 2) on page 1 gets 2 + 1 + 5 = 8,
		// shown as "08".
		saveFileNumber = base.transform.GetSiblingIndex() + 1 + 5 * Singleton<MenuManager>.Instance.titleMenu.GetCurrentFilePage();
		fileNumberText.text = saveFileNumber.ToString("00");
		string saveFilePath = GetSaveFilePath();
		if (saveFilePath != null)
		{
			// The icon is set before the data is read, so an early return below leaves the load
			// icon in place but keeps the earlier description, colors and world settings button.
			saveIcon.sprite = loadGameIcon;
			string saveData = ES3.Load<string>("data", saveFilePath);
			if (string.IsNullOrEmpty(saveData))
			{
				Debug.Log("Could not load data.");
				return;
			}
			XElement root;
			try
			{
				root = XDocument.Parse(saveData).Root;
			}
			catch (System.Xml.XmlException)
			{
				Debug.Log("Could not parse data.");
				return;
			}
			// Saves written by an older version, or with no version attribute (read as 0), are
			// shown like an empty slot.
			if (XmlHelper.LoadIntAttribute(root, "versionnumber", 0) < Singleton<SaveManager>.Instance.versionNumber)
			{
				SetDefault();
				return;
			}
			Character mainCharacter = GetMainCharacter(root);
			if (mainCharacter == null)
			{
				Debug.Log("Could not load character.");
				return;
			}
			float playTimeSeconds = XmlHelper.LoadFloatAttribute(root, "totalplaytimeseconds", 0f);
			float playTimeMinutes = XmlHelper.LoadFloatAttribute(root, "totalplaytimeminutes", 0f);
			float playTimeHours = XmlHelper.LoadFloatAttribute(root, "totalplaytimehours", 0f);
			string guildName = XmlHelper.LoadStringAttribute(root, "guildname", "");
			saveInfo = "";
			saveInfo += $"{mainCharacter.GetName()} (Lv {mainCharacter.GetSkillLevel("level")})";
			saveInfo = saveInfo + "\n" + guildName;
			// Play time is stored as separate hour, minute and second attributes and shown as hh :
			// mm : ss.
			saveInfo = saveInfo + "\n" + playTimeHours.ToString("00") + " : " + playTimeMinutes.ToString("00") + " : " + playTimeSeconds.ToString("00");
			fileDescriptionText.text = saveInfo;
			// Missing world settings default to 1 for each rate and to 5 guild points.
			float experienceRate = XmlHelper.LoadFloatAttribute(root, "worldExperienceRate", 1f);
			float monsterStrength = XmlHelper.LoadFloatAttribute(root, "worldMonsterStrength", 1f);
			float currencyRate = XmlHelper.LoadFloatAttribute(root, "worldCurrencyRate", 1f);
			float dropRate = XmlHelper.LoadFloatAttribute(root, "worldDropRate", 1f);
			float guildPoints = XmlHelper.LoadIntAttribute(root, "worldGuildPoints", 5);
			worldSettingsButton.UpdateButton(experienceRate, monsterStrength, currencyRate, dropRate, guildPoints, saveInfo, saveFileNumber);
			bool sawEndCredits = XmlHelper.LoadBoolAttribute(root, "sawendcredits", false);
			// A save whose player saw the end credits gets the finished icon and text color.
			saveIcon.sprite = (sawEndCredits ? finishedGameIcon : loadGameIcon);
			fileDescriptionText.color = (sawEndCredits ? finishedSaveColor : saveColor);
			buttonBackground.color = (Singleton<MenuManager>.Instance.titleMenu.GetDeleteMode() ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor);
		}
		else
		{
			SetDefault();
		}
	}

	public string GetSaveInfoString()
	{
		return saveInfo;
	}

	private void SetDefault()
	{
		saveIcon.sprite = newGameIcon;
		fileDescriptionText.text = LocalizationManager.Localize("TitleMenuNewGame");
		fileDescriptionText.color = noSaveColor;
		buttonBackground.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		worldSettingsButton.SetAsInactive();
	}

	/// <summary>
	/// Treats the first character under the roster element as the main character and builds it from
	/// XML only for display; a missing root, roster or character element yields null.
	/// </summary>
	private Character GetMainCharacter(XElement root)
	{
		if (root == null)
		{
			return null;
		}
		XElement rosterElement = root.Element("roster");
		if (rosterElement == null)
		{
			return null;
		}
		XElement characterElement = rosterElement.Element("character");
		if (characterElement == null)
		{
			return null;
		}
		Character character = new Character();
		character.LoadFromXml(characterElement);
		return character;
	}

	/// <summary>
	/// Returns the save file name, or the backup's name when only the backup exists on disk, or
	/// null when neither exists.
	/// </summary>
	private string GetSaveFilePath()
	{
		string saveFile = Singleton<SaveManager>.Instance.GetSpecificSaveFile(saveFileNumber);
		if (System.IO.File.Exists(Singleton<SaveManager>.Instance.GetFullPath(saveFile)))
		{
			return saveFile;
		}
		string backupSaveFile = Singleton<SaveManager>.Instance.GetBackupSaveFile(saveFile);
		if (System.IO.File.Exists(Singleton<SaveManager>.Instance.GetFullPath(backupSaveFile)))
		{
			return backupSaveFile;
		}
		return null;
	}
}
