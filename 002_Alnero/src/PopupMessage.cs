/*
 * Closes a message popup when OK is pressed, then runs the optional close callback.
 */
using System;
using UnityEngine;

    public class PopupMessage : MonoBehaviour
    {
        public UILabel m_TextLabel;
        public UILabel m_TitleLabel;
        internal VoidDelegate OnCloseCallback;

        public void btnOkPressed()
        {
            Utils.DebugLog("btnOkPressed");
            // Destroy is deferred to the end of the frame, so the callback still runs while this
            // popup exists.
            UnityEngine.Object.Destroy(base.gameObject);
            if (this.OnCloseCallback != null)
            {
                Utils.DebugLog("OnCloseCallback != null");
                this.OnCloseCallback();
            }
            else
            {
                Utils.DebugLog("OnCloseCallback == null");
            }
        }

        internal delegate void VoidDelegate();
    }
