/*
 * Cancelling the revive panel also triggers the manager's rate check.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivePanel : Panel {
    protected override void OnCancel()
    {
        base.OnCancel();

        GameManager.instance.DoCheckRate();
    }
}
