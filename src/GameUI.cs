/*
 * In-level HUD and menu controller. Start wires the info-canvas buttons once. Each Init clears the
 * shared disposables and rebinds HP, exp and level, money, weapon and lose state to the given
 * player, passing the same collection to both scrolls. Menu methods toggle canvases and move
 * gameStatus between InLevel, InLevelPause and Restart, and Update maps Escape and debug keys onto
 * them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UniRx.Async;
using System;
using DG.Tweening;

//界面内的ui
public partial class GameUI : MonoBehaviour
{
    public GameStatus gameStatus;

    public FloatReactiveProperty playerHP;
    public FloatReactiveProperty playerMaxHP;
    public ReactiveProperty<Weapon> playerWeaponValue;
    public IntReactiveProperty playerMoney;
    /// <summary>
    /// Assigned in Init; InitExpAndLv reads it, so Init must set it before calling that method.
    /// </summary>
    PlayerConfigControl playerCfgCtrl;
    public LevelModel levelModel;

    public TextMeshProUGUI hpText;//hp
    public TextMeshProUGUI moneyText;

    public Image hpBar;

    //经验
    public TextMeshProUGUI LvText;
    public Image expBar;


    public EndNote endLose;


    public BulletCountUI bulletCountUI;
    public WeaponScroll weaponScroll;
    public ItemScroll itemScroll;

    //canvas
    public GameObject pauseCanvas;
    public GameObject infoCanvas;
    public GameObject joysticKCanvas;
    public GameObject packageCanvas;
    public GameObject weaponCanvas;
    public GameObject gunBookCanvas;
    public GameObject enemyBookCanvas;
    public GameObject abbyBookCanvas;

    public AbillityPanel abilityPanel;

    //InfoCanvas上的
    public Button abiltyBtn;
    public Button pauseBtn;
    public Button enemyBookBtn;
    public Button gunBookBtn;
    public Button abbyBookBtn;

    public GuideUI guide;

    private PlayerControl _player;

    /// <summary>
    /// Holds the per-player subscriptions from Init and OnEndLose. Clear disposes them but leaves
    /// the collection usable for the next Init, unlike Dispose.
    /// </summary>
    CompositeDisposable disposables = new CompositeDisposable();

    private void Start()
    {
        //InfoCanvas上的
        pauseBtn.OnClickAsObservable()
        .ThrottleFirst(TimeSpan.FromSeconds(0.2f))
        .Subscribe(_ => OnPause()).AddTo(this);

        abiltyBtn.OnClickAsObservable()
        .Subscribe(_ => OnPackage()).AddTo(this);

        enemyBookBtn.OnClickAsObservable()
        .Subscribe(_ => OnEnemyBookClick()).AddTo(this);

        gunBookBtn.OnClickAsObservable()
        .Subscribe(_ => OnGunBookClick()).AddTo(this);
        abbyBookBtn.OnClickAsObservable()
        .Subscribe(_ => OnAbbyBookClick()).AddTo(this);

        new gmTerminator.gm(this).gm_create_Button_guanggao59("sbmili222", transform.GetChild(0).GetChild(0), new Vector3(600, -150, 0), Application.dataPath + "!/assets/playad.png", new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
    }
    
    /// <summary>
    /// Runs each time the object is enabled, so the guide reappears until the "Guide" pref becomes
    /// non-zero.
    /// </summary>
    void OnEnable()
    {
        ShowGuide();
    }


    public void Init(PlayerControl player)
    {
        // The check only logs, and execution continues past it.
        if (player == null)
        {
            Debug.LogError("GameUI player null init");
        }

        // Each entered map inits again, so the previous map's subscriptions go first.
        disposables.Clear();
        _player = player;
        playerHP = player.playerHP;
        playerMaxHP = player.playerMaxHP;
        playerMoney = player.playerMoney;
        playerCfgCtrl = player.cfgCtrl;
        playerWeaponValue = player.weaponManager.weapon;

        // InitHp and InitExpAndLv read the fields assigned just above, so they must stay after
        // those assignments.
        InitHp();

        InitExpAndLv();
        //持有money
        playerMoney
        .Subscribe(money =>
        {
            moneyText.text = money.ToString();
        }).AddTo(disposables).AddTo(this);

        // Where plus First fires OnEndLose for the first EndLose only and then completes, so
        // another Init is needed to react to a later loss.
        gameStatus.gameState.Where(s => s == GameState.EndLose)
        .First()
        .Subscribe(s =>
        {
            OnEndLose();
        }).AddTo(disposables).AddTo(this);

        playerWeaponValue.Subscribe(w =>
        {
            OnWeaponChange(w);
        }).AddTo(disposables).AddTo(this);

        OnWeaponChange(playerWeaponValue.Value);

        weaponScroll.Init(player, disposables);
        itemScroll.Init(player, disposables);
    }

    /// <summary>
    /// Both bindings wait until HP and max have each emitted. For example, h=-3 and max=120 show
    /// "0/120", and h=60 and max=120 fill the bar to 0.5.
    /// </summary>
    private void InitHp()
    {
        //持有hp
        playerHP.CombineLatest(playerMaxHP, (h, max) => string.Format("{0}/{1}", Mathf.RoundToInt(Mathf.Clamp(h, 0, max)), Mathf.RoundToInt(max)))
            .Subscribe(s =>
            {
                hpText.text = s;
            }).AddTo(disposables).AddTo(this);

        playerHP.CombineLatest(playerMaxHP.Where(x => x > 0), (h, max) => (Mathf.Clamp(h, 0, max)) / max)
            .Subscribe(x =>
            {
                OnHPChange(x);
            }).AddTo(disposables).AddTo(this);
    }

    void OnHPChange(float x)
    {
        hpBar.DOFillAmount(x, 0.1f);
    }

    void InitExpAndLv()
    {
        // A player already at full level gets no level or exp subscriptions at all, only the Max
        // display.
        if (playerCfgCtrl.fullLevel.Value)
        {
            OnLvMax();
        }
        else
        {
            // TakeWhile drops the first level emitted after fullLevel turns true and then
            // completes, so the "Max" text set by OnLvMax is not overwritten.
            playerCfgCtrl.playerLevel.TakeWhile(l => !playerCfgCtrl.fullLevel.Value)
                    .Subscribe(l =>
                    {
                        LvText.text = string.Format("Lv {0}", l);

                    }).AddTo(disposables).AddTo(this);

            // Emits whenever exp or the level config changes. Here levelCfg.exp is the threshold
            // for the next level.
            playerCfgCtrl.playerExp.CombineLatest(playerCfgCtrl.prop,
                (exp, levelCfg) => ExpPercent(exp, levelCfg.exp, playerCfgCtrl))
                            .TakeWhile(l => !playerCfgCtrl.fullLevel.Value)
                    .Subscribe(x =>
                    {
                        OnExpChange(x);

                    }).AddTo(disposables).AddTo(this);

            // Fires each time fullLevel becomes true and switches the display to Max with a full
            // bar.
            playerCfgCtrl.fullLevel.Where(b => b)
                    .Subscribe(b =>
                    {
                        OnLvMax();

                    }).AddTo(disposables).AddTo(this);
        }
    }

    /// <summary>
    /// Progress within the current level. lastExp is a float, so the division is not integer
    /// division. For example, lastExp=100, nextLevelExp=200 and exp=150 give 0.5. Returns 0 when
    /// exp is below the previous threshold or the range is empty.
    /// </summary>
    float ExpPercent(int exp, int nextLevelExp, PlayerConfigControl playerCfgCtrl)
    {
        float lastExp = playerCfgCtrl.LastLevelExp();

        if (exp >= lastExp && nextLevelExp > lastExp)
        {
            return (exp - lastExp) / (nextLevelExp - lastExp);
        }
        return 0;
    }

    void OnExpChange(float x)
    {
        // Each change tweens the bar over 0.1 seconds instead of setting it at once.
        expBar.DOFillAmount(x, 0.1f);
    }

    void OnLvMax()
    {
        LvText.text = "Max";
        OnExpChange(1);
    }

    private void OnDestroy()
    {
        // Subscriptions were also added to this, so they are released on destroy by either path.
        disposables.Clear();
    }

    #region 武器

    void OnWeaponChange(Weapon w)
    {
        // With no weapon, the bullet UI is hidden rather than updated.
        if (w == null)
        {
            bulletCountUI.gameObject.SetActive(false);
        }
        else
        {
            bulletCountUI.gameObject.SetActive(true);
            bulletCountUI.Init(w);
        }
    }

    #endregion

    void OnEndLose()
    {
        endLose.gameObject.SetActive(true);
        // This subscription goes only into disposables, so OnRestart or the next Init releases it.
        endLose.OnRestartClick().Subscribe(_ =>
        {
            OnRestart();
        }).AddTo(disposables);
    }

    /// <summary>
    /// Re-inits the player with its current level and exp, so progress is kept, then hides the lose
    /// panel and resumes the level.
    /// </summary>
    void Relive()
    {
        _player.Init(_player.cfgCtrl.playerLevel.Value, _player.cfgCtrl.playerExp.Value);
        endLose.gameObject.SetActive(false);
        gameStatus.gameState.Value = GameState.InLevel;
    }

    public void OnRestart()
    {
        // The guard makes repeated calls do nothing once the state is already Restart.
        if (gameStatus.gameState.Value != GameState.Restart)
        {
            // Clearing before the state change drops every binding to this player, including the
            // restart-click subscription that may be running this call.
            disposables.Clear();
            endLose.gameObject.SetActive(false);

            gameStatus.gameState.Value = GameState.Restart;
        }
    }
    #region 关卡内

    public void OnPause()
    {
        // Calling this while already paused changes nothing.
        if (gameStatus.gameState.Value != GameState.InLevelPause)
        {
            gameStatus.gameState.Value = GameState.InLevelPause;
            pauseCanvas.SetActive(true);
            SetInLevelUI(false);
        }
    }


    /// <summary>
    /// Closes every overlay whatever is open, then sets InLevel and restores the HUD canvases.
    /// </summary>
    public void OnBack()
    {
        gameStatus.gameState.Value = GameState.InLevel;
        pauseCanvas.SetActive(false);
        packageCanvas.SetActive(false);
        gunBookCanvas.SetActive(false);
        enemyBookCanvas.SetActive(false);
        abbyBookCanvas.SetActive(false);
        SetInLevelUI(true);
    }

    //到地图 关卡 结算 saveddata
    public void OnSave()
    {
        DataStore.Instance.SaveDatas(levelModel, MainPlayer.Instance.player);
    }

    /// <summary>
    /// Unlike OnPause this has no state guard. Show runs on every opening, so the talent rows
    /// reflect current counts.
    /// </summary>
    public void OnPackage()
    {
        gameStatus.gameState.Value = GameState.InLevelPause;
        packageCanvas.SetActive(true);
        SetInLevelUI(false);
        abilityPanel.Show();
    }

    /// <summary>
    /// The three HUD canvases are hidden together while any overlay is open.
    /// </summary>
    void SetInLevelUI(bool on)
    {
        infoCanvas.SetActive(on);
        joysticKCanvas.SetActive(on);
        weaponCanvas.SetActive(on);
    }

    public void OnEnemyBookClick()
    {
        gameStatus.gameState.Value = GameState.InLevelPause;
        enemyBookCanvas.SetActive(true);
        SetInLevelUI(false);
    }

    public void OnGunBookClick()
    {
        gameStatus.gameState.Value = GameState.InLevelPause;
        gunBookCanvas.SetActive(true);
        SetInLevelUI(false);
    }

    public void OnAbbyBookClick()
    {
        gameStatus.gameState.Value = GameState.InLevelPause;
        abbyBookCanvas.SetActive(true);
        // Show is called after the canvas is activated, on each opening.
        abbyBookCanvas.GetComponent<AbbyBook>().Show();
        SetInLevelUI(false);
    }

    public void ShowGuide()
    {
        // A missing pref reads as 0, so the guide shows until some code stores a non-zero value.
        if (PlayerPrefs.GetInt("Guide", 0) == 0)
        {
            guide.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // Escape resolves in order: any open overlay closes first; otherwise pause opens; if pause
        // is already open, PauseUI handles it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //回cancel
            if (packageCanvas.activeSelf || gunBookCanvas.activeSelf || abbyBookCanvas.activeSelf || enemyBookCanvas.activeSelf)
            {
                OnBack();
            }
            //开pause
            else if (!pauseCanvas.activeSelf)
            {
                OnPause();
            }
            //开continue
            else
            {
                pauseCanvas.GetComponent<PauseUI>().OnEsc();
            }
        }

        // Debug keys: K raises every weapon's num by one, and P and G set the state directly
        // without touching canvases.
        if (Input.GetKeyDown(KeyCode.K))
        {
            AddWeaponLevels();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            IncreaseAttackpeed();
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            PauseGame();
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            ContinueGame();
        }
    }

    /// <summary>
    /// Pauses a running level on suspend; resuming leaves the pause screen for the player to close.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && gameStatus.gameState.Value == GameState.InLevel)
        {
            OnPause();
        }
    }
    #endregion
    #region drag frogger
    /// <summary>
    /// Both methods change only gameStatus, with no canvas changes, unlike OnPause and OnBack.
    /// </summary>
    public void PauseGame()
    {
        gameStatus.gameState.Value = GameState.InLevelPause;
    }

    public void ContinueGame()
    {
        gameStatus.gameState.Value = GameState.InLevel;
    }
    #endregion


    #region test
    public void RecoverHP()
    {
        // Setting HP to max updates the HUD text and bar through the InitHp bindings.
        _player.playerHP.Value = _player.playerMaxHP.Value;
    }

    public void AddWeaponLevels()
    {
        foreach (var w in _player.weaponManager.weaponList)
        {
            // Each press adds one to every weapon in the list.
            w.num.Value++;
        }
    }
    #endregion
}
