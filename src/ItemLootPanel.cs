/*
 * Shows the loot panel for two seconds each time it is enabled, then hides it and resumes the
 * dungeon roamer.
 */
using UnityEngine;

public class ItemLootPanel : MonoBehaviour
{
    float timer;

    private void OnEnable()
    {
        timer = 2;
    }  

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            gameObject.SetActive(false);
            Singleton<DungeonManager>.Instance.dungeonRoamer.ResumeRoamer();
        }
    }
}
