/*
 * Walks a roamer through the current dungeon map piece by piece and rolls random battle encounters
 * while it moves. StartRoamer places it on the start piece and targets the first piece. LateUpdate
 * turns toward the target and moves to it, asks GetNextWaypoint for the next piece on arrival, and
 * goes to the next floor after the last piece. canMove, set by StopRoamer and ResumeRoamer, gates
 * movement, step healing and the encounter countdown, but the roamer keeps turning while stopped.
 */
using UnityEngine;

public class DungeonRoamer : MonoBehaviour
{
    public Camera roamerCam;

    public Animator animator;

    public DungeonLightningController dungeonLightningController;

    public float moveSpeed = 1f;

    public float turnSpeed = 2f;

    [Header("In-Game Variables")]

    private int currentWaypoint;

    private Transform currentWaypointTarget;

    private DungeonPiece currentDungeonPiece;

    private DungeonMapPieceType currentDungeonMapPieceType;

    private bool canMove;

    /// <summary>
    /// When true, LateUpdate never counts down to an encounter. Endless dungeons always set it
    /// false.
    /// </summary>
    private bool dungeonHasNoMonsters;

    /// <summary>
    /// Seconds until the next encounter roll. It is reset to 3 by StopRoamer, ResumeRoamer and each
    /// failed roll.
    /// </summary>
    private float nextEncounterTimer;

    /// <summary>
    /// Seconds of movement since the last timer-based step heal. It is used only while the animator
    /// is disabled.
    /// </summary>
    private float stepHealTimer;

    public void StartRoamer()
    {
        currentWaypoint = 0;
        Singleton<DungeonManager>.Instance.UpdateWaypointNumber(0);

        transform.position = Singleton<DungeonManager>.Instance.GetCurrentDungeonMap().startPiece.moveWaypoint.transform.position;

        gameObject.SetActive(true);

        // Endless dungeons always allow encounters, even with an empty monster list.
        dungeonHasNoMonsters = (Singleton<DungeonManager>.Instance.GetCurrentDungeon().monsters.Count <= 0);

        if (Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon)
        {
            dungeonHasNoMonsters = false;
        }

        if (Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonStyle.enableLightningFlashes)
        {
            dungeonLightningController.EnableLightning();
        }
        else
        {
            dungeonLightningController.DisableLightning();
        }

        ResumeRoamer();
        GetNextWaypoint();

        stepHealTimer = 0;
    }

    public void StopRoamer()
    {
        animator.SetBool("Move", false);
        canMove = false;
        ResetEncounterTimer();
    }

    public void ResumeRoamer()
    {
        animator.SetBool("Move", true);
        canMove = true;
        ResetEncounterTimer();
    }

    public void EndRoamer()
    {
        gameObject.SetActive(false);
    }

    private void ResetEncounterTimer()
    {
        nextEncounterTimer = 3f;
    }

    private void LateUpdate()
    {
        if (currentWaypointTarget == null)
        {
            return;
        }

        // MoveTowards lands exactly on the target once the remaining distance is smaller than a
        // step, so this small threshold is reached.
        if (Vector3.Distance(transform.position, currentWaypointTarget.position) < 0.001f)
        {
            GetNextWaypoint();
        }

        Quaternion desiredTargetRotation = Quaternion.LookRotation(currentWaypointTarget.transform.position - transform.position);

        // Slerp turns a fraction of the remaining angle each frame. Example: turnSpeed 2 at 60 fps
        // turns about 3.3% of the remaining angle per frame, so the turn eases out.
        transform.rotation = Quaternion.Slerp(transform.rotation, desiredTargetRotation, turnSpeed * Time.deltaTime);

        if (!canMove)
        {
            return;
        }

        // Example: moveSpeed 1 covers one world unit per second, whatever the frame rate.
        float step = moveSpeed * Time.deltaTime;

        transform.position = Vector3.MoveTowards(transform.position, currentWaypointTarget.position, step);

        //Base our step healing if our animator is off (disables the stepping sound)
        if (!animator.enabled)
        {
            stepHealTimer += Time.deltaTime;

            if (stepHealTimer > 1f)
            {
                StepHeal();
                stepHealTimer = 0;
            }
        }

        if (dungeonHasNoMonsters)
        {
            return;
        }

        nextEncounterTimer -= Time.deltaTime;
        if (nextEncounterTimer <= 0)
        {
            if (Singleton<GameplayManager>.Instance.noRandomEncounters)
            {
                // Returns without resetting the timer, so while random encounters are off this
                // check repeats every frame.
                return;
            }

            // Example: an encounter-rate upgrade of 0.05 gives a 30% chance on each roll, and a
            // roll happens every 3 seconds of movement.
            float encounterChance = 0.25f + Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat("encounterrate");

            if (Singleton<DungeonManager>.Instance.IsATreasureFloor())
            {
                encounterChance = 0;
            }

            // On a hit, StopRoamer halts movement and resets the timer; otherwise the timer alone
            // is reset for the next roll.
            if (Random.value <= encounterChance && canMove && CanGetAnEncounterInThisSpot())
            {
                StopRoamer();
                StartEncounter();
            }
            else
            {
                ResetEncounterTimer();
            }
        }
    }

    public void MakeStepSound()
    {
        Singleton<AudioManager>.Instance.PlayStepSound();
        StepHeal();
    }

    /// <summary>
    /// Restores the same amount of life and barrier to each party card that exists and is alive.
    /// Nothing happens when the upgrade bonus rounds to 0 or less.
    /// </summary>
    private void StepHeal()
    {
        //Make our various stephealing bonuses and healing effects!

        int stepHealing = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("stepshealindungeon").ToRoundedCappedInt();

        if (stepHealing > 0)
        {
            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    card.RestoreLife(stepHealing);
                    card.RestoreBarrier(stepHealing);
                }
            }
        }
    }

    private void GetNextWaypoint()
    {
        DungeonMap map = Singleton<DungeonManager>.Instance.GetCurrentDungeonMap();
        if (currentWaypoint < map.dungeonPieceLocations.Count)
        {
            currentDungeonPiece = map.dungeonPieceLocations[currentWaypoint].GetDungeonPiece();

            currentWaypointTarget = currentDungeonPiece.moveWaypoint;
            currentDungeonMapPieceType = currentDungeonPiece.GetPieceType();
            currentWaypoint++;

            Singleton<DungeonManager>.Instance.UpdateWaypointNumber(currentWaypoint);
            CanGetAnEncounterInThisSpot();
        }
        else
        {
            // Past the last piece, the index is not advanced and no new target is set;
            // DungeonManager handles the change of floor.
            Singleton<DungeonManager>.Instance.NextFloor();
        }
    }

    //Base our first encounter bonus on this
    private void StartEncounter()
    {
        // Example with no upgrade: advantageChance is 0.20, so a roll of 0.15 gives an advantage,
        // 0.30 an ambush and 0.70 a normal battle. With awareness, advantageChance is 0.25 and
        // ambushes cannot occur. If advantageChance reaches 0.4, the ambush branch can never be
        // chosen.
        float roll = Random.value;

        bool awareness = Singleton<DungeonManager>.Instance.GetHeightenedAwarenessEffect();

        float advantageChance = 0.20f + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("advantagechance");

        if (awareness)
        {
            advantageChance += 0.05f;
        }

        if (roll <= advantageChance)
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BattleEncounterAdvantage);
            if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
            {
                Singleton<AudioManager>.Instance.PlaySongNow("advantagebattle");
            }
        }
        else if (roll <= 0.4f && !awareness)
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BattleEncounterAmbushed);
            if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
            {
                Singleton<AudioManager>.Instance.PlaySongNow("ambushbattle");
            }
        }
        else
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BattleEncounter);
            if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
            {
                Singleton<AudioManager>.Instance.PlaySongNow("battle");
            }
        }
    }

    public bool CanGetAnEncounterInThisSpot()
    {
        // Only Normal pieces allow random encounters, and not within 3 units of the piece's event
        // object.
        bool getEncounter = currentDungeonMapPieceType == DungeonMapPieceType.Normal;

        //If our object is close to us (only scripted events/boss events actually have a gameobject when rng encounters are roaming)
        //Disable our battle encounters (because we would be at a scripted event or a boss fight if so)
        if (currentDungeonPiece.GetEventObject() != null && Vector3.Distance(transform.position, currentDungeonPiece.GetEventObject().transform.position) <= 3)
        {
            getEncounter = false;
        }

        return getEncounter;
    }

    public void EnableCameraBob(bool enable)
    {
        // Restarts the "Stop" state at time 0 on layer 0 before toggling. Disabling the animator
        // switches step healing to LateUpdate's one-second timer.
        animator.Play("Stop", 0, 0);

        animator.SetBool("Move", enable);
        animator.enabled = enable;
    }

    public bool CanMove()
    {
        return canMove;
    }
}
