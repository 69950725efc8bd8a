/*
 * Pause menu with two pages, pause and settings, plus a yes/no query for going home that swaps
 * places with the main buttons. Every click is throttled to one per ten frames. Confirming the
 * query restores the time scale, resets the main player and asks GameUI to restart.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    public GameObject pauseUI;
    public GameObject settingUI;
    public Button homeBtn;
    public Button settingBtn;
    public Button yesBackBtn;
    public Button noBackBtn;
    public GameObject backQueryObj;
    public GameObject btnObj;

    public GameUI gameUI;

    private void Start()
    {
        settingBtn.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnSettingClick(); }).AddTo(this);
        homeBtn.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnHomeBtnClick(); }).AddTo(this);
        noBackBtn.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnNoBackClick(); }).AddTo(this);
        yesBackBtn.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnYesBackClick(); }).AddTo(this);
    }

    /// <summary>
    /// Every reopening starts on the pause page and its buttons rather than settings or the home query.
    /// </summary>
    void OnEnable()
    {
        pauseUI.SetActive(true);
        settingUI.SetActive(false);
        OnNoBackClick();
    }

    void OnSettingClick()
    {
        pauseUI.SetActive(false);
        settingUI.SetActive(true);
    }

    void OnHomeBtnClick()
    {
        backQueryObj.SetActive(true);
        btnObj.SetActive(false);
    }

    void OnNoBackClick()
    {
        backQueryObj.SetActive(false);
        btnObj.SetActive(true);
    }

    void OnYesBackClick()
    {
        Time.timeScale = 1;
        MainPlayer.Instance.player.Reset();
        gameUI.OnRestart();
    }

    public void OnEsc()
    {
        // Esc first backs out of an open home query, so one press never leaves the menu while the
        // question is showing; otherwise GameUI.OnBack handles it.
        if (backQueryObj.activeSelf)
        {
            OnNoBackClick();
        }
        else
        {
            gameUI.OnBack();
        }
    }
}
