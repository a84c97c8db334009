/// <summary>
/// Plain data holder grouping the references that describe one unlocked item.
/// </summary>
public class UnlockedItemData
{
    public MapSize mapSize;
    public Race race;
    public AchievementID achievement;
    public AIDifficultyLevel aiDifficultyLevel;
    public MonsterHuntType monsterHuntType;
    public ThingType startRecruitBaseThingType;
}
