/*
 * Shows a row of pips for a choice: it hides and resets every pip, shows the first maxChoices and
 * lights currentChoice. Both values must be below pipImages.Count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PipsSelectionIndicator : MonoBehaviour {

	public List<Image> pipImages;
	public Sprite offSprite;
	public Sprite onSprite;

	public void UpdateIndicator(int currentChoice, int maxChoices){

		for (int i = 0; i < pipImages.Count; i++){
			pipImages[i].gameObject.SetActive(false);
			pipImages[i].sprite = offSprite;
		}

		for (int i = 0; i < maxChoices; i++){
			pipImages[i].gameObject.SetActive(true);
		}

		pipImages[currentChoice].sprite = onSprite;

	}
}
