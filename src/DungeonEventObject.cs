/*
 * Drives one event placed in the dungeon: it turns its sprite toward the party, decides on setup
 * whether the event is hidden or locked, and starts the event when the player stands in its
 * trigger. A hidden event first needs a sense roll. A pass calls TriggerEvent, which plays a
 * reveal in Update and calls TriggerEvent again when the reveal ends; only then do the lock check
 * and DungeonManager.StartEvent run. Once triggered, the sprite fades in Update, and the object or
 * this component is destroyed two seconds later.
 */
using UnityEngine;

public class DungeonEventObject : MonoBehaviour
{
    public Renderer eventImageRenderer;
    public GameObject invisibleSparkleParticle;

    private DungeonEvent dungeonEvent;
    private bool eventTriggered;

    /// <summary>
    /// triggeredInvisibleEvent starts the reveal animation; invisibleEventFinished makes sure the
    /// reveal calls TriggerEvent only once.
    /// </summary>
    private bool triggeredInvisibleEvent, invisibleEventFinished;

    private bool invisibleEvent;
    private bool lockedEvent;

    /// <summary>
    /// Alpha timers that count down from 1; invisibleTransparencyTimer counts up from 0 and sets
    /// the sprite's width during the reveal.
    /// </summary>
    private float transparencyTimer = 1, invisibleEmissionTransparencyTimer = 1;
    private float invisibleTransparencyTimer;

    private float eventEffectBonus;

    private int extraChestItems = 0;

    // Update is called once per frame
    void Update()
    {
        // Faces the party mover, then zeroes the x rotation so the sprite turns only around the
        // vertical axis.
        transform.LookAt(DungeonManager.Instance.dungeonPartyMover.position);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);

        // Invisible stuff
        if (triggeredInvisibleEvent)
        {
            // The width grows from 0 to 1 over about one second. Alpha here comes from
            // transparencyTimer, which stays at 1 until a fade starts.
            invisibleTransparencyTimer += Time.deltaTime * 1;
            invisibleTransparencyTimer = Mathf.Clamp(invisibleTransparencyTimer, 0, 1);
            Color tempColor = new Color(1, 1, 1, (transparencyTimer));
            eventImageRenderer.material.SetColor("_Color", tempColor);
            eventImageRenderer.transform.localScale = new Vector3(invisibleTransparencyTimer, 1, 1);
            if (invisibleTransparencyTimer >= 1)
            {
                // At full width, the white emission fades out over about one second.
                // invisibleEvent is then cleared and TriggerEvent runs again, this time going on
                // to the lock check.
                invisibleEmissionTransparencyTimer -= Time.deltaTime * 1;
                invisibleEmissionTransparencyTimer = Mathf.Clamp(invisibleEmissionTransparencyTimer, 0, 1);
                eventImageRenderer.material.SetColor("_EmissionColor", new Color(invisibleEmissionTransparencyTimer, invisibleEmissionTransparencyTimer, invisibleEmissionTransparencyTimer, invisibleEmissionTransparencyTimer));
                eventImageRenderer.material.EnableKeyword("_EMISSION");

                if (invisibleEmissionTransparencyTimer <= 0 && invisibleEventFinished==false)
                {
                    invisibleEvent = false;
                    invisibleEventFinished = true;
                    TriggerEvent();
                }
            }
        }

        if (eventTriggered)
        {
            // Fades at 0.6 per second, reaching 0 after about 1.7 seconds, before the two-second
            // destroy; events that never vanish stay at full alpha.
            transparencyTimer -= Time.deltaTime * 0.6f;
            transparencyTimer = Mathf.Clamp(transparencyTimer, 0, 1);
            Color tempColor = new Color(1, 1, 1, dungeonEvent.noVanishingAfterFinishing ? 1 : (transparencyTimer));
            eventImageRenderer.material.SetColor("_Color", tempColor);

        }
    }

    /// <summary>
    /// Assign an event to this empty event space.
    /// </summary>
    /// <param name="dungeonEvent"></param>
    public void InitializeEventObject(DungeonEvent dungeonEvent)
    {
        this.dungeonEvent = dungeonEvent;
        // Hidden events start fully transparent and with zero width; an invisibleChance of 0.25,
        // for example, hides about one event in four.
        if (UnityEngine.Random.value <= dungeonEvent.invisibleChance)
        {
            invisibleEvent = true;
            eventImageRenderer.material.SetColor("_Color", new Color(1, 1, 1, 0));
            eventImageRenderer.transform.localScale = new Vector3(0, 1, 1);
        }

        // Locking is rolled separately, so an event can be both hidden and locked.
        if (UnityEngine.Random.value <= dungeonEvent.lockChance)
            lockedEvent = true;

        eventImageRenderer.material.mainTexture = dungeonEvent.eventSprite.texture;
        eventEffectBonus = 0;
    }

    public DungeonEvent GetDungeonEvent()
    {
        return dungeonEvent;
    }

    public void TriggerEvent()
    {
        // First call for a hidden event: start the reveal and apply the perk effects, but leave
        // starting the event itself to Update.
        if (invisibleEvent)
        {
            triggeredInvisibleEvent = true;
            eventImageRenderer.material.SetColor("_EmissionColor", new Color(1, 1, 1, 1));
            eventImageRenderer.material.EnableKeyword("_EMISSION");
            invisibleSparkleParticle.gameObject.SetActive(true);
            DungeonManager.Instance.StartInvisibleEvent();
            AudioManager.Instance.PlaySound("secretfound");
            // Sense 1
            int numberOfMembersWithPerk = DungeonManager.Instance.DoesSomeoneInThePartyHavePerk("sense1");
            // The restore applies only with two or more sense1 holders, at 5% each, so three
            // holders restore 15%.
            if (numberOfMembersWithPerk > 1)
            {
                MenuManager.Instance.dungeoningMenu.RestoreLifeAndBarrierToEntirePartyByPercent(numberOfMembersWithPerk * 0.05f, 0);
            }
            // Sense 4
            eventEffectBonus = DungeonManager.Instance.DoesSomeoneInThePartyHavePerk("sense4") * 0.2f;
            return;
        }
        // The lock is cleared on the first attempt, so a later TriggerEvent goes straight to
        // StartEvent; without thieves' tools the event fades but keeps its untriggered sprite.
        if (lockedEvent)
        {
            lockedEvent = false;
            if (DungeonManager.Instance.HasUtilityEquipType(SubItemType.ThievesTools))
            {
                DungeonManager.Instance.StartLockpickAttemptEvent(this);
            }
            else
            {
                DungeonManager.Instance.StartHasNoLockpickEvent();
                FadeDungeonEvent(false);
            }
            return;
        }
        DungeonManager.Instance.StartEvent(this, eventEffectBonus);

        // Traps are not faded here; every other type starts fading with its triggered sprite.
        if (dungeonEvent.eventType != DungeonEventType.Trap)
            FadeDungeonEvent();
    }

    /// <summary>
    /// Reveals a hidden event at once, without the animation, and applies the same sense1 and
    /// sense4 effects; the event itself still waits to be triggered.
    /// </summary>
    public void ForceRevealHiddenEvent()
    {
        invisibleEvent = false;
        eventImageRenderer.material.SetColor("_EmissionColor", new Color(0, 0, 0, 0));
        eventImageRenderer.material.DisableKeyword("_EMISSION");
        eventImageRenderer.material.SetColor("_Color", new Color(1, 1, 1, 1));
        eventImageRenderer.transform.localScale = new Vector3(1, 1, 1);

        // Sense 1
        int numberOfMembersWithPerk = DungeonManager.Instance.DoesSomeoneInThePartyHavePerk("sense1");
        if (numberOfMembersWithPerk > 1)
        {
            MenuManager.Instance.dungeoningMenu.RestoreLifeAndBarrierToEntirePartyByPercent(numberOfMembersWithPerk * 0.05f, 0);
        }
        // Sense 4
        eventEffectBonus = DungeonManager.Instance.DoesSomeoneInThePartyHavePerk("sense4") * 0.2f;
    }

    public void FadeDungeonEvent(bool useTriggeredSprite = true)
    {
        eventTriggered = true;
        if(useTriggeredSprite)
            eventImageRenderer.material.mainTexture = dungeonEvent.eventSpriteTriggered.texture;

        // Destroying only this component leaves the sprite in the scene but stops its turning and
        // its trigger handling.
        if (dungeonEvent.noVanishingAfterFinishing)
        {
            Destroy(this, 2);
            return;
        }
        Destroy(gameObject, 2);
    }

    public void AddExtraChestItems(int amountOfExtraItems)
    {
        extraChestItems += amountOfExtraItems;
    }

    public int GetExtraChestItems()
    {
        return extraChestItems;
    }

    public bool IsAnInvisibleEvent()
    {
        return invisibleEvent;
    }

    #region Trigger Collision
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (eventTriggered)
                return;

            if (DungeonManager.Instance.dungeonRoamer.CanMove() == false)
                return;

            if (invisibleEvent)
            {
                // Sense 2 - more living members with sense 2 give more chances to sense
                float invisibleChceToSense = DungeonManager.Instance.GetPartyMagicFind() + dungeonEvent.invisibleRevealChance;

                // The sense chance is the party's magic find plus the event's
                // invisibleRevealChance. Each living member with sense2 adds one more roll, and
                // any passing roll reveals the event, so a 0.5 chance with two rolls succeeds 75%
                // of the time.
                int numberOfSenseChecks = 1;
                foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
                {
                    if (card.ExistsAndIsAlive())
                    {
                        if (card.GetCharacterOnCard().HasPerkEquipped("sense2", false))
                        {
                            numberOfSenseChecks++;
                        }
                    }
                }

                bool passed = false;

                for (int i = 0; i < numberOfSenseChecks; i++)
                {
                    if (Random.value <= invisibleChceToSense)
                    {
                        passed = true;
                    }
                }

                if (passed)
                {
                    DungeonManager.Instance.GainSenseSkillExp(ExpGainAmountType.High);
                    TriggerEvent();
                    DungeonManager.Instance.DrawFoundInvisibleToDungeonLog();

                    Singleton<AchievementManager>.Instance.CompleteAchievement("ASecret");
                }
                else
                {
                    DungeonManager.Instance.GainSenseSkillExp(ExpGainAmountType.Normal);
                    // A failed sense still marks the event as triggered, so staying in the trigger
                    // cannot roll again.
                    eventTriggered = true;
                    DungeonManager.Instance.DrawSensedInvisibleToDungeonLog();
                }
                return;
            }

            TriggerEvent();
        }
    }
    #endregion
}
