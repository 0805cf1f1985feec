/*
 * Keeps one persistent instance that holds the other managers and applies display and sleep
 * settings. It also sets up floating text, restores sound mutes from PlayerPrefs, schedules the
 * first cloud save, and turns the Escape key into an exit popup. Other scripts reach the managers
 * through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;              //Static instance of GameManager which allows it to be accessed by any other script.

    public Camera main_camera;
    public ResourceManager resourceManager;
    public StageManager stageManager;
    public UIManager uiManager;
    public WeaponeManager weaponeManager;
    public EffectManager effectManager;
    public BulletManager bulletManager;
    public UpgradeManager upgradeManager;
    public PotionManager potionManager;
    public PopupManager popupManager;
	public WeaponeGradeManager weaponeGradeManager;
    public WeaponeSetManager weaponeSetManager;
	public QuestManager questManager;
	public NetworkHttpManager networkManager;
    public Player player;
    public BossAttackPatternManager bossAttackPatternManager;
    public UnityAdsHelper _unityAdsHelper;
    public IAPMgr iapManager;
    public Canvas MainCanvas;

    [Header("PoolingObjects")]
    public FontObjectPool BossBulletObjectPool;
    public FontObjectPool BossCriticalObjectPool;
    public FontObjectPool FakeEffectObjectPool;
    public FontObjectPool PlayerBulletObjectPool;

	public bool AutoTest = false;
    /// <summary>
    /// While true, GearManager.Save_GearData returns without writing.
    /// </summary>
    public bool SaveLock = false;

    public int temp_GearNumber = 3;
    public bool temp_Gear_Mix_Suc = true;
    public void SaveLockOn(bool flag)
    {
        SaveLock = flag;
    }

    void Awake()
    {
        // These settings run before the singleton check, so a duplicate still applies them before
        // destroying itself. The early return keeps the duplicate from initializing anything else.
        Screen.SetResolution(1280, 720 , true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // FloatingTextController finds the canvas and pools by name, so they must already exist in
        // the loaded scene. The two weapon managers are read from weaponeManager's GameObject,
        // replacing any values set in the Inspector.
        FloatingTextController.Initialize();
		weaponeGradeManager = weaponeManager.GetComponent<WeaponeGradeManager> ();
        weaponeSetManager = weaponeManager.GetComponent<WeaponeSetManager>();
        SoundManager.PlayNormalBGM();
        SoundOptionSetting();
        Invoke("StartSaveToServer", 10f);   //게임 처음 시작 후에 10초 뒤에 클라우드에 자동으로 저장

    }

    public void StartSaveToServer()
    {

        
        // Skips all server work while no saved id is stored.
        if (networkManager._saveData._id != string.Empty)
        {
            networkManager.Check_IsThisBad_User(); //온라인상황에서 나쁜 유저        
            GetComponent<CloudSaveManager>().Start_SaveDataToServer();

            networkManager.Update_Honor_Score(0);
        }
    }

    public void SoundOptionSetting()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so sound defaults to on; any nonzero
        // value mutes that channel.
        int effectOff = PlayerPrefs.GetInt("EffectOff");
        if(effectOff == 0)        
        {
            SoundManager.MuteEffectSound(false);
        }else
        {
            SoundManager.MuteEffectSound(true);
        }

        int backgroundOff = PlayerPrefs.GetInt("BackgroundOff");
        if(backgroundOff == 0)
        {
            SoundManager.MuteBackgroundSound(false);
        }else
        {
            SoundManager.MuteBackgroundSound(true);
        }

        
    }

    public void Update()
    {
        // Escape (the Android back key) opens the exit popup only when no popup is already shown.
        if (Input.GetKeyDown(KeyCode.Escape)) {

            if (instance.uiManager.IsPopupOn())
            {
                return;
            }
            instance.popupManager.setPopup((int)enum_popup_tags.popup_Exit);
        }
    }
}
