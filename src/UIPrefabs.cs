/*
 * The end-of-battle dialog prefabs of the battle scene, handed to BattleResultUIManager.
 */
using UnityEngine;

public class UIPrefabs : MonoBehaviour
{
    public UIJJCWin jjcWinDialog;
    public UIJJCLose jjcLoseDialog;
    public UILegendWin legendWinDialog;
    public UIBattleWin winDialog;
    public UIBOSSEnd BOSSDialog;
    public UIBattleLoseDialog loseDialog;
    public UIBattleLoseConfirmDialog loseConfirmDialog;
    public UIBattleFinalLose finalLoseDialog;
}
