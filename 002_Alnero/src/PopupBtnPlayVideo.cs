/*
 * Play button for a narrative video. Init stores the outro flag and the level, wires the button to
 * OnPlayVideoEvent and shows it. When Helpers.PlayVideo returns false, the diary shows its
 * video-fail panel.
 */
using UnityEngine;

public class PopupBtnPlayVideo : MonoBehaviour
{
    public UIEZButton btnPlayVideo;

    private int narrativeLevel;
    
    private bool isOutroVideo;

    public void Init(bool isOutro, int level)
    {
        narrativeLevel = level;
        isOutroVideo = isOutro;
        btnPlayVideo.scriptWithMethodToInvoke = this;
        btnPlayVideo.methodToInvoke = "OnPlayVideoEvent";
        btnPlayVideo.gameObject.SetActive(true);
    }

    public void HidePlayButton()
    {
        btnPlayVideo.gameObject.SetActive(false);
    }

    private void OnPlayVideoEvent()
    {
        if (!Helpers.PlayVideo(isOutroVideo, narrativeLevel))
        {
            PopupDiary.instance.OnShowVideoFailPanelEvent();
        }
    }
}
