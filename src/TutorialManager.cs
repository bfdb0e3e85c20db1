/*
 * Looks up tutorials by ID and shows each one once, recording seen IDs in the save file's
 * tutorialsSeen list. StartTutorial checks, in order, the gameplay tutorial switch, the seen list,
 * the lookup and the skip setting. It then runs a coroutine that locks menu input, waits, opens
 * the tutorial menu and marks the tutorial seen. InitializeTutorials must run before any lookup,
 * because it builds the dictionary that GetTutorial reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager> {
    public List<TutorialInfo> tutorialDatabase;
    public Dictionary<string, TutorialInfo> tutorialDatabaseDictionary;

    private bool hasInitializedBefore = false;

    // Start is called before the first frame update
    void Start() {
        InitializeTutorials();
    }

    public void InitializeTutorials() {
        // Later calls return here, so the dictionary is built only once.
        if (hasInitializedBefore) {
            return;
        }

        //Create the tutorial database dictionary for easy parsing
        tutorialDatabaseDictionary = new Dictionary<string, TutorialInfo>();
        foreach (TutorialInfo tutorial in tutorialDatabase) {
            // Two entries with the same tutorialID make Add throw, and the flag below is then
            // never set.
            tutorialDatabaseDictionary.Add(tutorial.tutorialID, tutorial);
        }

        hasInitializedBefore = true;
    }

    public bool HasTutorialBeenSeenAlready(string tutorialID) {
        if (Singleton<SaveFile>.Instance.tutorialsSeen.Count <= 0) {
            return false;
        }

        return Singleton<SaveFile>.Instance.tutorialsSeen.Contains(tutorialID);
    }

    public void CompleteTutorial(string tutorialID) {
        if (!Singleton<SaveFile>.Instance.tutorialsSeen.Contains(tutorialID)) {
            Singleton<SaveFile>.Instance.tutorialsSeen.Add(tutorialID);
        }
    }

    public void StartTutorial(string tutorialID) {
        //Check if tutorials are enabled AND tutorials can appear in the current situation
        if (!Singleton<GameplayManager>.Instance.playTutorials) {
            return;
        }

        if (HasTutorialBeenSeenAlready(tutorialID)) {
            return;
        }
        TutorialInfo tutorialToStart = GetTutorial(tutorialID);
        if (tutorialToStart == null) {
            return;
        }

        // With skipTutorials on, the tutorial is marked seen without being shown, so it will not
        // appear later even if skipping is turned off again.
        if (Singleton<SaveFile>.Instance.skipTutorials) {
            CompleteTutorial(tutorialToStart.tutorialID);
            return;
        }

        StartCoroutine(LaunchTutorial(tutorialToStart));
    }

    /// <summary>
    /// For use in the Info Menu, doesn't wait at all, doesn't save in SaveFile.
    /// </summary>
    public void ForceStartTutorial(string tutorialID) {
        TutorialInfo tutorialToStart = GetTutorial(tutorialID);
        if (tutorialToStart == null) {
            return;
        }
        StartCoroutine(LaunchTutorial(tutorialToStart, true));
    }

    private IEnumerator LaunchTutorial(TutorialInfo tutorialToStart, bool noTimer = false) {
        // The normal path waits 1.5 seconds before opening; the forced path waits zero seconds.
        float time = noTimer ? 0.0f : 1.5f;
        // Navigation and input stay disabled from here until TutorialMenu.CloseMenu turns them
        // back on.
        Singleton<MenuManager>.Instance.EnableEnterNewMenu(false);
        Singleton<MenuManager>.Instance.EnableMenuInput(false);
        yield return new WaitForSeconds(time);
        Singleton<MenuManager>.Instance.tutorialMenu.OpenMenu(tutorialToStart);
        // This runs on both the normal and forced paths, so ForceStartTutorial also adds the ID to
        // tutorialsSeen.
        CompleteTutorial(tutorialToStart.tutorialID);
    }

    public TutorialInfo GetTutorial(string tutorialID) {
        if (tutorialDatabaseDictionary.ContainsKey(tutorialID)) {
            return tutorialDatabaseDictionary[tutorialID];
        }
        Debug.Log("NO TUTORIAL OF THAT ID EXISTS!");
        return null;
    }

    /// <summary>
    /// Keeps the database order and returns only tutorials whose IDs are in tutorialsSeen.
    /// </summary>
    public List<TutorialInfo> GetAllSeenTutorials() {
        List<TutorialInfo> seenTutorials = new List<TutorialInfo>();

        foreach (TutorialInfo tutorial in tutorialDatabase) {
            if (HasTutorialBeenSeenAlready(tutorial.tutorialID)) {
                seenTutorials.Add(tutorial);
            }
        }

        return seenTutorials;
    }
}
