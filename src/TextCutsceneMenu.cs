/*
 * Plays a paged text cutscene, revealing each page letter by letter with rich-text alpha tags.
 * StartCutscene sets the page to -1 so that NextPage lands on page 0. Update types the page until
 * FinishCurrentText shows it whole along with the continue icon, which pauses typing. ButtonSkip
 * either completes the page or moves to the next one. Past the last page, EndCutscene fades the
 * background out. TurnOffMenu then hides the menu, runs the cutscene's follow-up action and
 * restores the previous button mapping.
 */
using TMPro;
using UnityEngine;

public class TextCutsceneMenu : MonoBehaviour
{
	public TextMeshProUGUI textCutsceneText;

	public GameObject pressToContinueIcon;

	public Animator backgroundAnimator;

	public GameObject background;

	private TextCutsceneInfo currentTextCutscene;

	private int currentPage;

	private int currentLetter;

	private int maxLetters;

	private float currentAlpha;

	private float nextAlpha;

	private bool isFadingOut;

	public void StartCutscene(TextCutsceneInfo textCutscene)
	{
		// When cutscenes are switched off nothing is shown, and the follow-up action in
		// TurnOffMenu is not reached from here.
		if (!Singleton<GameplayManager>.Instance.playTextCutscenes)
		{
			return;
		}
		base.gameObject.SetActive(value: true);
		currentTextCutscene = textCutscene;
		background.SetActive(textCutscene.showBackground);
		currentPage = -1;
		backgroundAnimator.Play("Fade In", 0, 0f);
		isFadingOut = false;
		NextPage();
	}

	public void EndCutscene()
	{
		isFadingOut = true;
		textCutsceneText.text = "";
		backgroundAnimator.Play("Fade Out", 0, 0f);
	}

	public void TurnOffMenu()
	{
		base.gameObject.SetActive(value: false);
		switch (currentTextCutscene.afterCutsceneAction)
		{
		case AfterCutsceneAction.BackToMainMenu:
			Singleton<MenuManager>.Instance.GoToMenu("TitleMenu", 0);
			break;
		case AfterCutsceneAction.FinishQuestCutscene:
			Singleton<MenuManager>.Instance.questMenu.CompleteQuest(1);
			break;
		case AfterCutsceneAction.Close:
			break;
		}
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	private void Update()
	{
		if (pressToContinueIcon.activeInHierarchy || isFadingOut)
		{
			return;
		}
		// At speed option 1 the current letter gains 500 alpha units per second, going from 1 to
		// 99 in about 0.2 seconds, while the next letter rises at half that rate.
		float fadeSpeed = 500f * Singleton<SaveFile>.Instance.textTypeSpeedOption;
		currentAlpha += Time.deltaTime * fadeSpeed;
		nextAlpha += Time.deltaTime * (fadeSpeed / 2f);
		if (currentAlpha >= 99f)
		{
			// The next letter becomes the current one and keeps the alpha it has built up, so the
			// fade carries on without a jump.
			currentAlpha = nextAlpha;
			nextAlpha = 1f;
			currentLetter++;
			if (currentLetter >= maxLetters)
			{
				FinishCurrentText();
			}
		}
		string text = currentTextCutscene.GetCutsceneText(currentPage);
		if (currentLetter + 1 < maxLetters)
		{
			// Each alpha tag is 11 characters long. So +12 lands just after the first tag and its
			// letter, and +24 just after the second tag and its letter. This gives the current
			// letter, the next letter and the hidden rest of the page their own alpha.
			text = text.Insert(currentLetter, "<alpha=#" + currentAlpha.ToString("00") + ">").Insert(currentLetter + 12, "<alpha=#" + nextAlpha.ToString("00") + ">")
				.Insert(currentLetter + 24, "<alpha=#00>");
		}
		else if (currentLetter < maxLetters)
		{
			text = text.Insert(currentLetter, "<alpha=#" + currentAlpha.ToString("00") + ">").Insert(currentLetter + 12, "<alpha=#00>");
		}
		else
		{
			text = text.Insert(currentLetter, "<alpha=#" + currentAlpha.ToString("00") + ">");
		}
		textCutsceneText.text = text;
	}

	private void NextPage()
	{
		currentPage++;
		pressToContinueIcon.SetActive(value: false);
		if (currentPage >= currentTextCutscene.cutsceneText.Count)
		{
			EndCutscene();
			return;
		}
		maxLetters = currentTextCutscene.GetCutsceneText(currentPage).Length;
		currentLetter = 0;
		currentAlpha = 1f;
		nextAlpha = 1f;
	}

	private void FinishCurrentText()
	{
		textCutsceneText.text = currentTextCutscene.GetCutsceneText(currentPage);
		pressToContinueIcon.SetActive(value: true);
	}

	public void ButtonSkip()
	{
		if (!isFadingOut)
		{
			if (pressToContinueIcon.activeInHierarchy)
			{
				NextPage();
			}
			else
			{
				FinishCurrentText();
			}
		}
	}
}
