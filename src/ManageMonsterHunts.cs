using UnityEngine;

/// <summary>
/// Single player hunts: one per quest giver type, each unlocked by winning the one before it.
/// </summary>
public class ManageMonsterHunts : MonoBehaviour
{
	public GameObject monsterHuntOptionPrefab;
	public Transform monsterHuntOptionsParent;

	General general;
	ManageContent mg;

	/// <summary>
	/// Needs the quest giver types; hunt ids follow their order.
	/// </summary>
	public void Define()
	{
		general = GetComponent<General>();
		mg = GetComponent<ManageContent>();
		foreach (QuestGiverType q in mg.questGiverTypes)
		{
			MonsterHuntType m = new MonsterHuntType(mg.monsterHuntTypes.Count, q, 0);
			if (m.id > 0)
			{
				m.unLockable = new UnLockable("monster_hunt_" + m.id, 1);
				m.unLockable.winMonsterHuntType = mg.monsterHuntTypes[m.id - 1];
			}
			mg.monsterHuntTypes.Add(m);
		}
	}

	/// <summary>
	/// Selects the last hunt that is unlocked.
	/// </summary>
	public void SelectLastUnlocked()
	{
		MonsterHuntType last = null;
		foreach (MonsterHuntType m in mg.monsterHuntTypes)
		{
			if (m.unLockable.locked <= 0)
			{
				last = m;
			}
		}
		if (last != null)
		{
			general.SetMonsterHuntTo(last);
		}
	}

	public void RefreshMonsterHuntOptions()
	{
		foreach (Transform child in monsterHuntOptionsParent)
		{
			Destroy(child.gameObject);
		}
		foreach (MonsterHuntType m in mg.monsterHuntTypes)
		{
			Instantiate(monsterHuntOptionPrefab, monsterHuntOptionsParent).GetComponent<ChooseThisMonsterHunt>().Init(m, general);
		}
	}
}
