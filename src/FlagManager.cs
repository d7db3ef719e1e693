/*
 * Controls battle flag markers. SetBattleMode shows the flags only in PVP and hides them in every
 * other mode. PullUpFlag claims each line index once, fills the flag slots in order, records which
 * side owns each slot, and animates that side's flag to the slot through a PullupEffect added to
 * the efx manager. GetFlag then counts the slots a side holds.
 */
using UnityEngine;
using System.Collections.Generic;
using model;
using COTK.Models;

public class FlagManager : MonoBehaviour
{
	public GameObject[] attackerFlags;
	public GameObject[] defencerFlags;
	public GameObject[] flagSlots;

	private BattleMode battleModel;

	private int flagOccupied;
	public Camera uiCamera;
	/// <summary>
	/// Owner of each slot, filled in slot order. Entries are null until a flag is pulled into that
	/// slot.
	/// </summary>
	private GameSide?[] sideCount = new GameSide?[3];
	/// <summary>
	/// Line indices already won. A second PullUpFlag with the same index does nothing.
	/// </summary>
	private HashSet<int> endLines = new HashSet<int>();

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < sideCount.Length; i++) {
			sideCount [i] = null;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetBattleMode (BattleMode mode)
	{
		this.battleModel = mode;

		if (mode == BattleMode.BATTLE_WINGUP || mode == BattleMode.BATTLE_LEGEND) {
			HideAllFlags ();
		} else if (mode == BattleMode.BATTLE_PVP) {
			ShowAllFlags ();
		} else {
			HideAllFlags ();
		}
	}

	void HideAllFlags ()
	{
	
	
		foreach (GameObject flag in attackerFlags) {
			flag.SetActive (false);
		}
	
		foreach (GameObject flag in defencerFlags) {
			flag.SetActive (false);
		}
		foreach (GameObject flag in flagSlots) {
			flag.SetActive (false);
		}
	}

	void ShowAllFlags ()
	{
	
		foreach (GameObject flag in attackerFlags) {
			flag.SetActive (true);
		}
	
		foreach (GameObject flag in defencerFlags) {
			flag.SetActive (true);
		}
	
		foreach (GameObject flag in flagSlots) {
			flag.SetActive (true);
			// Slots are shown empty at the start of a PVP battle.
			flag.GetComponent<FlagSlot> ().HideFlag ();
		}
	}

	public int GetMaxFlagCount ()
	{
		return flagSlots.Length;
	}

	public int GetFlagOccupied ()
	{
		return flagOccupied;
	}

    /// <summary>
    /// Counts how many slots hold this side. For example, slots [attacker, defencer, null] give 1
    /// for attacker.
    /// </summary>
    public int GetFlag(GameSide side) {
        int result = 0;
        for (int i = 0; i < sideCount.Length; i++) {
            if (sideCount[i] == side) {
                result++;
            }
        }

        return result;
    }

	public void PullUpFlag (GameSide side, int flagIndex)
	{
        if (!endLines.Contains(flagIndex)) {
            endLines.Add(flagIndex);
        }
        else {
            return;
        }

		// flagOccupied is the next free slot. Each pull uses one, so it must stay below both
		// flagSlots.Length and the length of sideCount (3).
		GameObject flagslot = flagSlots [flagOccupied];
        sideCount[flagOccupied] = side;

        flagOccupied++;

		// Converts the slot's position from the UI camera through screen space into the main
		// camera's world space, so the effect moves the flag to where the slot appears on screen.
		Vector3 temp = uiCamera.WorldToScreenPoint (flagslot.transform.position);
		Vector3 pos = Camera.main.ScreenToWorldPoint (temp);

		GameObject flag = null;
		// flagIndex picks the flag from the side's own array. The same index also keys endLines,
		// so a line can be claimed only once no matter which side takes it.
		if (side == GameSide.attacker && flagIndex < attackerFlags.Length && flagIndex >= 0) {
			flag = attackerFlags [flagIndex];
		} else if (side == GameSide.defencer && flagIndex < defencerFlags.Length && flagIndex >= 0) {
			flag = defencerFlags [flagIndex];	
		}

        efx.PullupEffect pullupEff = new efx.PullupEffect(flag.transform, pos, flagslot, side == GameSide.attacker, 1.5f);

        GameManager.getInstance().getEfxManager().addEffect(pullupEff);
	}
}
