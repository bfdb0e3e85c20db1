/*
 * Every four seconds, shows the effect at a random spot in a band above the title; enabling the
 * title hides the effect again.
 */
using UnityEngine;

public class TreasureFloorTitle : MonoBehaviour
{
    public RectTransform effect;

    private float timer;

    private void OnEnable() {
        effect.gameObject.SetActive(false);
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 4) {
            timer = 0;
            effect.localPosition = new Vector3(Random.Range(-138f, 138f), Random.Range(190f, 210f), 0);
            effect.gameObject.SetActive(true);
        }
    }
}
