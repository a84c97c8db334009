/*
 * Fills the xpLevels list of the ManageContent component on the same GameObject with a fixed table
 * of 101 values. Define rebuilds the list from empty on every call, so it can be run again without
 * side effects. Code reading xpLevels sees the table only after Define has run at least once.
 */
using UnityEngine;

public class DefineXPLevels : MonoBehaviour
{
    /// <summary>
    /// Set on each Define call; stays null until the first call.
    /// </summary>
    ManageContent mg;

	public void Define()
	{
		// The component is looked up inside Define rather than in Awake, so Define works even if
		// it runs before this script's own Awake. If no ManageContent sits on this GameObject, the
		// next line throws.
		mg = GetComponent<ManageContent>();

		// Clearing first keeps a repeated call from appending a second copy of the table, which
		// would make the list hold 202 entries.
		mg.xpLevels.Clear();
		// Entries 0 and 1 are both zero, so index 0 and index 1 share the same threshold. From
		// index 2 on, every entry is larger than the one before it.
		mg.xpLevels.Add(0);
		mg.xpLevels.Add(0);
		mg.xpLevels.Add(100);
		mg.xpLevels.Add(210);
		mg.xpLevels.Add(331);
		mg.xpLevels.Add(464);
		mg.xpLevels.Add(611);
		mg.xpLevels.Add(772);
		mg.xpLevels.Add(949);
		mg.xpLevels.Add(1144);
		mg.xpLevels.Add(1358);
		mg.xpLevels.Add(1594);
		mg.xpLevels.Add(1853);
		mg.xpLevels.Add(2138);
		mg.xpLevels.Add(2452);
		mg.xpLevels.Add(2797);
		mg.xpLevels.Add(3177);
		mg.xpLevels.Add(3595);
		mg.xpLevels.Add(4054);
		mg.xpLevels.Add(4560);
		mg.xpLevels.Add(5116);
		mg.xpLevels.Add(5727);
		mg.xpLevels.Add(6400);
		mg.xpLevels.Add(7140);
		mg.xpLevels.Add(7954);
		mg.xpLevels.Add(8850);
		mg.xpLevels.Add(9835);
		mg.xpLevels.Add(10918);
		mg.xpLevels.Add(12110);
		mg.xpLevels.Add(13421);
		mg.xpLevels.Add(14863);
		mg.xpLevels.Add(16449);
		mg.xpLevels.Add(18194);
		mg.xpLevels.Add(20114);
		mg.xpLevels.Add(22225);
		mg.xpLevels.Add(24548);
		mg.xpLevels.Add(27102);
		mg.xpLevels.Add(29913);
		mg.xpLevels.Add(33004);
		mg.xpLevels.Add(36404);
		mg.xpLevels.Add(40145);
		mg.xpLevels.Add(44259);
		mg.xpLevels.Add(48785);
		mg.xpLevels.Add(53764);
		mg.xpLevels.Add(59240);
		mg.xpLevels.Add(65264);
		mg.xpLevels.Add(71890);
		mg.xpLevels.Add(79180);
		mg.xpLevels.Add(87197);
		mg.xpLevels.Add(96017);
		mg.xpLevels.Add(105719);
		mg.xpLevels.Add(116391);
		mg.xpLevels.Add(128130);
		mg.xpLevels.Add(141043);
		mg.xpLevels.Add(155247);
		mg.xpLevels.Add(170872);
		mg.xpLevels.Add(188059);
		mg.xpLevels.Add(206965);
		mg.xpLevels.Add(227762);
		mg.xpLevels.Add(250638);
		mg.xpLevels.Add(275801);
		mg.xpLevels.Add(303482);
		mg.xpLevels.Add(333930);
		mg.xpLevels.Add(367423);
		mg.xpLevels.Add(404265);
		mg.xpLevels.Add(444792);
		mg.xpLevels.Add(489371);
		mg.xpLevels.Add(538408);
		mg.xpLevels.Add(592349);
		mg.xpLevels.Add(651683);
		mg.xpLevels.Add(716952);
		mg.xpLevels.Add(788747);
		mg.xpLevels.Add(867722);
		mg.xpLevels.Add(954594);
		mg.xpLevels.Add(1050153);
		mg.xpLevels.Add(1155269);
		mg.xpLevels.Add(1270895);
		mg.xpLevels.Add(1398085);
		mg.xpLevels.Add(1537993);
		mg.xpLevels.Add(1691893);
		mg.xpLevels.Add(1861182);
		mg.xpLevels.Add(2047400);
		mg.xpLevels.Add(2252240);
		mg.xpLevels.Add(2477564);
		mg.xpLevels.Add(2725421);
		mg.xpLevels.Add(2998063);
		mg.xpLevels.Add(3297969);
		mg.xpLevels.Add(3627866);
		mg.xpLevels.Add(3990753);
		mg.xpLevels.Add(4389928);
		mg.xpLevels.Add(4829021);
		mg.xpLevels.Add(5312023);
		mg.xpLevels.Add(5843325);
		mg.xpLevels.Add(6427757);
		mg.xpLevels.Add(7070633);
		mg.xpLevels.Add(7777796);
		mg.xpLevels.Add(8555676);
		mg.xpLevels.Add(9411344);
		mg.xpLevels.Add(10352578);
		mg.xpLevels.Add(11387936);
		// This is the last entry, at index 100. The list holds 101 values, so reading any index
		// above 100 is out of range.
		mg.xpLevels.Add(12526829);
	}
}
