/// <summary>
/// Races with their faces and racial perks, starting titles, and monsters.
/// </summary>
public static class CharacterData
{
    static readonly string[] RaceIDs = { "waykin", "drakin", "faekin", "impkin", "kitkin", "purrkin", "squeakin", "woolkin" };

    public static void Add(GameData data)
    {
        foreach (string id in RaceIDs)
        {
            RaceInfo race = GameData.Asset<RaceInfo>(id);
            Race(data, race, id);
            // 50 life a level: a new adventurer (20 + 50) outlasts a floor's first fights.
            race.maximumLifePerLevel = 50;
            race.maximumBarrierPerLevel = 5;
            // 45 racial skill points over five skills: a new adventurer's level sum starts just
            // past the 44 that RecalculateLevel takes off, at level 1.
            for (int s = 0; s < 5; s++)
            {
                SkillInfo skill = data.skills[1 + (data.races.Count * 3 + s) % (data.skills.Count - 1)];
                race.skillIncreases.Add(new SkillIncrease { skillThatIncreases = skill, increaseAmount = 9, bonusExpRate = 0.1f });
            }
            // A tier 1 sword and light body armour to start with.
            race.startingEquipment.Add(new StartingEquip { equipInfo = data.equipment[1] });
            race.startingEquipment.Add(new StartingEquip { equipInfo = data.equipment[13] });
            race.startingAbilities.Add(new StartingAbility { abilityInfo = data.abilities[0] });
            // Punch, and one of the five abilities after it.
            race.startingAbilities.Add(new StartingAbility { abilityInfo = data.abilities[1 + data.races.Count % 5] });
            for (int i = 1; i <= 2; i++)
            {
                PerkInfo perk = GameData.Asset<PerkInfo>(id + i);
                perk.perkID = id + i;
                perk.perkName = id + i;
                perk.perkDescription = id + i + "Description";
                perk.racialPerk = true;
                perk.statUpgradeAmount = 0.1f;
                // waykin1 and drakin1, which no code names, raise a stat a character level.
                if (perk.perkID == "waykin1" || perk.perkID == "drakin1")
                {
                    perk.statsToUpgrade.Add(data.stats.Find(stat => stat.statID == (perk.perkID == "waykin1" ? "maximumlife" : "physicaldefense")));
                    perk.statUpgradeAmount = perk.perkID == "waykin1" ? 5f : 1f;
                    perk.perCharacterLevel = true;
                }
                // {x1}: that stat a level, or as a percent the chance drakin2's code reads.
                perk.perkDescriptionNumber1 = (perk.perCharacterLevel ? perk.statUpgradeAmount : perk.statUpgradeAmount * 100).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
                race.startingPerks.Add(perk);
                data.perks.Add(perk);
            }
            data.races.Add(race);
        }

        foreach (string id in new[] { "novice", "wanderer" })
        {
            TitleInfo title = GameData.Asset<TitleInfo>(id);
            title.displayName = id;
            title.description = id;
            data.titles.Add(title);
        }

        foreach (string id in new[] { "Hedgehog", "GhostHedgehog", "Slime", "Bat", "Mimic" })
        {
            MonsterInfo monster = GameData.Asset<MonsterInfo>(id);
            Race(data, monster, id);
            // Levels 1 to 5 in this order; each punches, and the mimic also casts lightning.
            monster.skillIncreases.Add(new SkillIncrease { skillThatIncreases = data.skills[0], increaseAmount = data.monsters.Count + 1 });
            monster.startingAbilities.Add(new StartingAbility { abilityInfo = data.abilities[0] });
            if (id == "Mimic")
            {
                monster.startingAbilities.Add(new StartingAbility { abilityInfo = data.abilities[2] });
            }
            // A quarter of the usual life, barrier, attack and power a level, so a new
            // adventurer can win the first floors; a fifth of harms and controls are shrugged off.
            monster.maximumLifeScale = 0.25f;
            monster.maximumBarrierScale = 0.25f;
            monster.meleeAttackScale = 0.25f;
            monster.magicPowerScale = 0.25f;
            monster.ailmentResistanceScale = 0.2f;
            monster.controlResistanceScale = 0.2f;
            monster.maximumLifePerLevel = 2;
            monster.deathcryid = "characterdeath";
            monster.statDefeatBonus = data.stats[0];
            monster.statPerDefeatBonus = 1f;
            data.monsters.Add(monster);
        }
    }

    static void Race(GameData data, RaceInfo race, string id)
    {
        race.raceID = id;
        race.raceIcon = data.sprites[0];
        // Six faces a race: the face buttons and RandomFace wrap at six.
        for (int i = 0; i < 6; i++)
        {
            RaceFaceInfo face = GameData.Asset<RaceFaceInfo>(id + "face" + i);
            face.faceSprite = data.sprites[i % 2];
            face.layerSpriteA = data.sprites[i % 2];
            face.layerSpriteB = data.sprites[i % 2];
            face.layerSpriteC = data.sprites[i % 2];
            race.faceIcons.Add(face);
        }
    }
}
