/*
 * Intro popup that keeps the base message panel's OK and cancel behaviour unchanged.
 */
using UnityEngine;

public class PopupBoutiqueIntro : PopupMessagePanel
{
    public override void OnCancelEvent()
    {
        base.OnCancelEvent();
    }

    public override void OnOkEvent()
    {
        base.OnOkEvent();
    }

    private void OnEnable()
    {
    }
}
