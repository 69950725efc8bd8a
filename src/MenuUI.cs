/*
 * Drives the main menu. It wires buttons with click throttling, fetches a server time to choose
 * between the daily login reward panel and the start screen, and switches between the start,
 * mode-select and quit panels. Starting a new game plays an intro timeline that ends after its
 * duration or on a skip click, then hands off to MainManager. Escape backs out of sub-panels or
 * opens the quit prompt.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using BestHTTP;
using System;

public class MenuUI : MonoBehaviour
{
    public GameObject updateButton;
    public GameObject StartObj;
    public GameObject SingleOrMultiObj;
    public GameObject SingleModeSelectObj;
    public GameObject QuitObj;

    public MapManager lobbyMap;

    public Button RestartBtn;
    public Button ContinueBtn;
    public Button startBtn;

    public Button loginPrizeBtn;
    public Button confirmQuitBtn;
    public Button cancelQuitBtn;

    public LoginPrizePanel loginPrizePanl;
    public LoginPrizeCfg loginPrizeCfg;

    public I18n i18nDic;


    public UnityEngine.Playables.PlayableDirector director;
    public Button skipBtn;
    public FinishStar finishStar;

    /// <summary>
    /// Fetched once from Start; the response text goes to DataStoreLogin.CheckDayPass.
    /// </summary>
    public string timeURL = "https://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    void Awake ()
    {
        if(MainManager.Instance == null)
        {
            i18nDic.Init();
        }

        // Hides two children found by position under the third child's first child, so reordering
        // that hierarchy changes what gets hidden.
        var currRound = transform.GetChild(2).GetChild(0).GetChild(1);
        currRound.gameObject.SetActive(false);
        var hiRound = transform.GetChild(2).GetChild(0).GetChild(4);
        hiRound.gameObject.SetActive(false);
    }
	
	void Start ()
    {
        // The update button shows only when the update URL is non-empty and is not the literal
        // text "null".
        var showUpdateButton = !string.IsNullOrEmpty(AnalyticManager.updateUrl) && !(AnalyticManager.updateUrl).Equals("null");
        // Continue ignores repeat clicks for 2 seconds, the other menu buttons for 1 second, and
        // the quit dialog buttons for 10 frames.
        ContinueBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2))
            .Subscribe(_ => { OnContinueClick(); })
            .AddTo(this);
        RestartBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => { OnNewStartClick(); })
            .AddTo(this);
        startBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(1))
           .Subscribe(_ => { OnSingleClick(); })
           .AddTo(this);

        loginPrizeBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => { OnLoginPrizeBtn(); })
            .AddTo(this);
        confirmQuitBtn.OnClickAsObservable().ThrottleFirstFrame(10)
            .Subscribe(_ => { OnQuitConfirmClick(); })
            .AddTo(this);
        cancelQuitBtn.OnClickAsObservable().ThrottleFirstFrame(10)
            .Subscribe(_ => { OnCancelQuitClick(); })
            .AddTo(this);

        updateButton.SetActive(showUpdateButton);
        SingleOrMultiObj.SetActive(false);
        SingleModeSelectObj.SetActive(false);

        if(AnalyticManager.Instance != null)
        {
            AnalyticManager.Instance.OnGameStart();
        }
        // StartObj visibility is decided when the time request ends: a failed request falls back
        // to the start screen.
        CheckLoginPrize();
    }

    void CheckLoginPrize()
    {
        ObservableWWW.Get(timeURL)
            .Subscribe(
            s =>
            {
                OnGetTimeStr(s);
            },
            ex => { OnCloseLoginPrize(); })
            .AddTo(this);
    }

    void OnGetTimeStr(string timeStr)
    {
        // Opens the reward panel only when CheckDayPass accepts the time and the login day is
        // within the configured days, e.g. 7 prizes allows days 1 to 7.
        if (DataStoreLogin.Instance.CheckDayPass(timeStr) && DataStoreLogin.Instance.loginDayCount <= loginPrizeCfg.prizes.Length)
        {
            OnLoginPrizeBtn();
        }
        else
        {
            OnCloseLoginPrize();
        }
    }

    /// <summary>
    /// The reward panel and start screen are exclusive: true shows only the start screen, false
    /// shows and refreshes the panel.
    /// </summary>
    void AfterLoginPrize(bool closePrize)
    {
        loginPrizePanl.gameObject.SetActive(!closePrize);
        if(!closePrize)
        {
            loginPrizePanl.Show();
        }
        StartObj.SetActive(closePrize);
    }
    public void OnLoginPrizeBtn()
    {
        AfterLoginPrize(false);
    }
    public void OnCloseLoginPrize()
    {
        AfterLoginPrize(true);
    }
    public void OnStartClick()
    {
        StartObj.SetActive(false);
        SingleOrMultiObj.SetActive(true);
    }
    public void BackToStart()
    {
        StartObj.SetActive(true);
        SingleOrMultiObj.SetActive(false);
        SingleModeSelectObj.SetActive(false);
        QuitObj.SetActive(false);
    }
    public void OnSingleClick()
    {
        MainManager.Instance.isSingleMode.prop.Value = true;
        // With zero experience the player goes straight to the new-game intro; otherwise mode
        // select opens with one star per finished round.
        if(DataStore.Instance.exp == 0)
        {
            OnNewStartClick();
        }else
        {
            StartObj.SetActive(false);
            SingleOrMultiObj.SetActive(false);
            SingleModeSelectObj.SetActive(true);
            finishStar.Show(DataStore.Instance.finishRound);
        }
        
    }
    public void OnMultiClick()
    {
        MainManager.Instance.isSingleMode.prop.Value = false;
        MainManager.Instance.SwitchScene("Lobby", lobbyMap);
        MainManager.Instance.InitMultiStart();
    }
    public void OnNewStartClick()
    {
        Debug.Log("OnRestart");
        MainManager.Instance.BgmAudioSource.Stop();
        director.gameObject.SetActive(true);
        director.Play();

        // skip is declared before the timer subscription so the timer callback can dispose it once
        // it is assigned below.
        IDisposable skip = null;
        IDisposable cancel = WaitTimeLine(director.playableAsset)
            .Subscribe(_ =>
            {
                skip.Dispose();
                AfterStory();
            })
            .AddTo(this);

        // Whichever comes first ends the other, and skip is taken once, so each call starts the
        // game once.
        skip = skipBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2)).First()
            .Subscribe(_ => 
                { 
                    cancel.Dispose();
                    AfterStory();
                })
            .AddTo(this);
    }

    void AfterStory()
    {
        Debug.Log("AfterStory");
        MainManager.Instance.InitStart();
        MainManager.Instance.BgmAudioSource.Play();
    }

    IObservable<long> WaitTimeLine(UnityEngine.Playables.PlayableAsset timeline)
    {
        // Emits a single value once the timeline's duration in seconds has passed.
        return Observable.Timer(TimeSpan.FromSeconds(timeline.duration));
    }

    public void OnContinueClick()
    {
        Debug.Log("OnCountinueClick");
        MainManager.Instance.InitContinue();
    }
    public void OnWeibo()
    {
        Application.OpenURL("https://social.example/weibo/studio");
    }

    public void OnFaceBook()
    {
        Application.OpenURL("https://social.example/facebook/studio");
    }
    public void OnTwitter()
    {
        Application.OpenURL("https://social.example/twitter/studio");
    }
    public void OnQzone()
    {
        Application.OpenURL("https://social.example/qzone/studio");
    }

    public void OnUpdateButton()
    {
        Application.OpenURL(AnalyticManager.updateUrl);
    }

    void Update()
    {
        // Escape from mode select or the quit prompt returns to start, since BackToStart also
        // hides QuitObj; anywhere else it opens the quit prompt.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SingleModeSelectObj.activeSelf || QuitObj.activeSelf)
            {
                BackToStart();
            }
            else
            {
                AskExit();
            }
        }
    }
    void AskExit()
    {
        QuitObj.SetActive(true);
    }
    void OnQuitConfirmClick()
    {
        Application.Quit();
    }
    void OnCancelQuitClick()
    {
        BackToStart();
    }
}
