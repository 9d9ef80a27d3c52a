/*
 * Moves a menu page's widget through the four MenuState values, Closed, Opening, Open and Closing,
 * and fades or slides it along the way. ChangeState applies the instant effects of entering a
 * state: it shows or hides the game object, snaps alpha and position, and resets or mirrors the
 * transition progress. The two Update methods are called each frame to advance that progress. The
 * caller owns the state, the cached widget and the progress value and passes them by ref, so each
 * page keeps its own copies. When an update finishes a transition it calls the page's
 * SetOpenState, which in UI_CraftingList routes back through ChangeState to settle the final
 * state.
 */
using UnityEngine;


class MenuTabStatics
{
    /// <summary>
    /// This overload fades with alpha and leaves position alone, so the two zero vectors it passes
    /// are never read.
    /// </summary>
    internal static void ChangeState(IMenuTabPage menupage,UI_Menu.MenuState newState, ref UI_Menu.MenuState currentOpenState, ref UIWidget pageWidget,ref float transitionProgress)
    {
	    ChangeState(menupage,newState,ref currentOpenState, ref pageWidget, ref transitionProgress, true, false, Vector3.zero, Vector3.zero);
    }

    internal static void ChangeState(IMenuTabPage menupage, UI_Menu.MenuState newState, ref UI_Menu.MenuState currentOpenState, ref UIWidget pageWidget, ref float transitionProgress, bool useAlpha, bool usePosition, Vector3 startPosition, Vector3 closePosition)
    {
        // The widget is looked up on the page object once and cached through the ref. It stays
        // null if the page has no UIWidget, and every branch below checks for that.
        if (pageWidget == null)
            pageWidget = menupage.PageObject.GetComponent<UIWidget>();

        // Effects run only on a real change. Asking for the current state again does not reset
        // progress in the middle of a transition.
        if (newState != currentOpenState)
        {
            switch (newState)
            {
                case UI_Menu.MenuState.Opening:
                    // Reversing a half-finished close mirrors the progress so the fade carries on
                    // from the current alpha. Closing at 0.3 shows alpha 0.7, and opening from 1 -
                    // 0.3 = 0.7 also shows alpha 0.7, so there is no jump.
                    if (currentOpenState == UI_Menu.MenuState.Closing)
                    {
                        transitionProgress = 1.0f - transitionProgress;
                    }
                    else
                    {
                        transitionProgress = 0;
                    }

                    // The object has to be active during a transition for the per-frame fade to be
                    // seen, because the Closed branch deactivates it.
                    if (pageWidget != null && !pageWidget.gameObject.activeSelf)
                        pageWidget.gameObject.SetActive(true);

                    break;
                case UI_Menu.MenuState.Closing:
                    if (currentOpenState == UI_Menu.MenuState.Opening)
                    {
                        transitionProgress = 1.0f - transitionProgress;
                    }
                    else
                    {
                        transitionProgress = 0;
                    }

                    // Closing from a state where the object was hidden reactivates it so the
                    // fade-out can play.
                    if (pageWidget != null && !pageWidget.gameObject.activeSelf)
                        pageWidget.gameObject.SetActive(true);

                    break;
                case UI_Menu.MenuState.Closed:
                    if (pageWidget != null)
                    {
                        if(useAlpha)
                            pageWidget.alpha = 0.001f;

                        if (pageWidget.gameObject.activeSelf)
                            pageWidget.gameObject.SetActive(false);

                        // With position in use, Closed parks the widget at closePosition and Open
                        // at startPosition. UpdateOpenStatePosition moves it between these two
                        // points.
                        if (usePosition)
                            pageWidget.gameObject.transform.localPosition = closePosition;
                    }
                    break;
                case UI_Menu.MenuState.Open:
                    if (pageWidget != null)
                    {
                        if (useAlpha)
                            pageWidget.alpha = 1.0f;

                        if (!pageWidget.gameObject.activeSelf)
                            pageWidget.gameObject.SetActive(true);

                        if (usePosition)
                            pageWidget.gameObject.transform.localPosition = startPosition;
                    }
                    break;
            }
        }

        // This is assigned even when nothing changed, so the caller's state always ends equal to
        // newState.
        currentOpenState = newState;
    }

    /// <summary>
    /// Per-frame fade for pages that use the shared UI_Menu.TabTransitionTime. It does nothing in
    /// Open or Closed, and nothing at all while the widget is null.
    /// </summary>
    internal static void UpdateOpenState(IMenuTabPage menupage, ref UI_Menu.MenuState currentOpenState, ref UIWidget pageWidget, ref float transitionProgress)
    {
        if (pageWidget == null)
            pageWidget = menupage.PageObject.GetComponent<UIWidget>();

        if(pageWidget != null)
        {
            switch (currentOpenState)
            {
                case UI_Menu.MenuState.Opening:
                    {
                        // Each frame adds the fraction of the transition that the frame covers. If
                        // the transition time were 0.5 at 60 frames per second, each frame would
                        // add about 0.033 and reach 1 after about 30 frames.
                        transitionProgress += Time.deltaTime /
                                                (UI_Menu.TabTransitionTime);

                        // Completion goes through the page's SetOpenState instead of assigning the
                        // state here, so the page's own side effects run. The final alpha of 1
                        // comes from ChangeState's Open branch when useAlpha is on.
                        if (transitionProgress >= 1f)
                        {
                            transitionProgress = 1f;
                            menupage.SetOpenState(UI_Menu.MenuState.Open); //we have opened..	                
                        }
                        else
                        {
                            float curAlpha = transitionProgress;

		                    pageWidget.alpha = curAlpha;
                        }
                    }
                    break;
                case UI_Menu.MenuState.Closing:
                    {
                        transitionProgress += Time.deltaTime /
                                                    (UI_Menu.TabTransitionTime);

                        if (transitionProgress >= 1f)
                        {
                            transitionProgress = 1.0f;                            
                            menupage.SetOpenState(UI_Menu.MenuState.Closed);
                        }
                        else
                        {
                            // Closing fades out as progress rises, so progress 0.25 gives alpha
                            // 0.75.
                            float curAlpha = (1.0f - transitionProgress);
                            pageWidget.alpha = curAlpha;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Same stepping as UpdateOpenState, but with a caller-given duration and optional sliding. The
    /// flags and positions should match those given to ChangeState, so the end states line up with
    /// the in-between frames.
    /// </summary>
    internal static void UpdateOpenStatePosition(IMenuTabPage menupage, ref UI_Menu.MenuState currentOpenState, ref UIWidget pageWidget, ref float transitionProgress,bool useAlpha, bool usePosition, Vector3 startPosition, Vector3 closePosition,float duration)
    {
        if (pageWidget == null)
            pageWidget = menupage.PageObject.GetComponent<UIWidget>();
        
        if (pageWidget != null)
        {
            switch (currentOpenState)
            {
                case UI_Menu.MenuState.Opening:
                    {
                        transitionProgress += Time.deltaTime /
                                                duration;

                        if (transitionProgress >= 1f)
                        {
                            transitionProgress = 1f;
                            menupage.SetOpenState(UI_Menu.MenuState.Open); //we have opened..	                
                        }
                        else
                        {
                            float curAlpha = transitionProgress;
                            if(useAlpha)
                                pageWidget.alpha = curAlpha;

                            if (usePosition)
                            {
                                // Opening slides from closePosition to startPosition. At progress
                                // 0 the whole difference is added, placing the widget at
                                // closePosition. At 0.75 only a quarter of the difference is
                                // added.
                                Vector3 diffPosition = closePosition - startPosition;
                                pageWidget.gameObject.transform.localPosition = startPosition + (diffPosition * (1.0f - transitionProgress));
                            }
                        }
                    }
                    break;
                case UI_Menu.MenuState.Closing:
                    {
                        transitionProgress += Time.deltaTime /
                                                    duration;

                        if (transitionProgress >= 1f)
                        {
                            transitionProgress = 1.0f;
                            menupage.SetOpenState(UI_Menu.MenuState.Closed);
                        }
                        else
                        {
                            float curAlpha = (1.0f - transitionProgress);
                            if (useAlpha)
                                pageWidget.alpha = curAlpha;

                            if (usePosition)
                            {
                                Vector3 diffPosition = closePosition - startPosition;
                                // Closing moves the other way: it is at startPosition at progress
                                // 0 and reaches closePosition at progress 1.
                                pageWidget.gameObject.transform.localPosition = startPosition + (diffPosition * (transitionProgress));
                            }
                        }
                    }
                    break;
            }
        }
    }
}
