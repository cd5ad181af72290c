/*
 * Drives the start menu. Start wires up the level and endless buttons, resets the saved current
 * score and revive count, and shows the best score. It hides the menu at once when GameData says
 * the menu should not be shown. Level mode hides the menu and starts play in the same scene, while
 * endless mode loads EndlessScene. Both modes update the shared GameData flags and switch the
 * music. While the menu is up, Escape opens an exit prompt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 开始界面
public class StartLayer : MonoBehaviour
{
    private static StartLayer _instance;

    public static StartLayer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StartLayer();
            }
            return _instance;
        }
    }

    //开始游戏按钮
    private Button m_startBtnLevel;

    //无尽模式开始游戏按钮
    private Button m_startBtnEndless;

    //设置按钮
    private Button m_settingBtn;

    //游戏换肤按钮
    private Button m_skinBtn;

    //游戏分享按钮
    private Button m_shareBtn;

    //帮助按钮
    private Button m_helpBtn;

    //音效按钮
    private Button m_soundBtn;

    //最好成绩图片
    public Image m_scoreImg;

    //最好分数文本
    private Text m_scoreTxt;

    //设置按钮是否被打开
    private bool m_isSetBgopen;

    //设置按钮后面的灰色面板
    private GameObject m_setBg;

    //设置按钮后面的灰色面板
    private Image m_image;

    //Canvas控制
    private CanvasGroup m_canvasGroup;

    [SerializeField]
    public float m_rotateTime = 0.2f;

    void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        //画布控件
        m_canvasGroup = GetComponent<CanvasGroup>();

        //闯关模式开始游戏按钮
        m_startBtnLevel = GameObject.Find("StartBtnLevel").GetComponent<Button>();
        m_startBtnLevel.onClick.AddListener(OnStartBtnLevelClick);

        //无尽模式开始游戏按钮
        m_startBtnEndless = GameObject.Find("StartBtnEndless").GetComponent<Button>();
        m_startBtnEndless.onClick.AddListener(OnStartBtnEndlessClick);

        //初始化无尽模式数据
        PlayerPrefs.SetInt("CurSorce", 0);

        //初始化复活次数，重置为0
        PlayerPrefs.SetInt("ReviveCount", 0);

        //最高分
        m_scoreTxt = GameObject.Find("Score").GetComponent<Text>();
        // Shows 0 when no best score has been saved yet.
        m_scoreTxt.text = "" + PlayerPrefs.GetInt("HightestScore", 0);

        // m_isShowStartLayer lives on the persistent GameData and is cleared once a game starts,
        // so a reload of this scene skips the menu.
        if (!GameData.Instance.m_isShowStartLayer)
        {
            CloseStartLayer();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is handled only while the menu is showing, so this component ignores it during
        // play.
        if (GameData.Instance.m_isShowStartLayer)
        {
            getKeyboardEsc();
        }
    }

    //开始游戏按钮绑定的脚本
    private void OnStartBtnLevelClick()
    {
        GameData.Instance.m_gameMode = GameData.GameMode.LevelMode;
        CloseStartLayer();
        GameData.Instance.m_isGameOver = false;
        GameData.Instance.m_isShowStartLayer = false;
        GameControll.Instance.setSliderShow(true);
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_home", "level");
        AudioManger.Instance.LoopPlayBGM("bgmLevel", 0.5f);
    }

    //无尽模式开始游戏按钮绑定的脚本
    private void OnStartBtnEndlessClick()
    {
        GameData.Instance.m_gameMode = GameData.GameMode.EndlessMode;

        PlayerPrefs.SetInt("ReviveCount", 0);

        //初始化无尽模式数据
        PlayerPrefs.SetInt("CurSorce", 0);

        UnityCallJava.Instance.TJCustomEvent("zltq_tap_home", "unlimited");

        GameData.Instance.m_isGameOver = false;
        // LoadScene finishes in the next frame, so the flag and music set after this call still
        // apply. GameData keeps them across the load.
        SceneManager.LoadScene("EndlessScene");
        GameData.Instance.m_isShowStartLayer = false;
        AudioManger.Instance.LoopPlayBGM("bgmEndless", 0.5f);
    }

    //设置按钮绑定透明背景缩放
    private void OnSettingBtnClick ()
    {
        RectTransform setBtn = m_settingBtn.GetComponent<RectTransform> ();
        RectTransform set = m_setBg.GetComponent<RectTransform> ();
        if (m_isSetBgopen)    
        {
            setBtn.DORotate (new Vector3 (0, 0, 0), m_rotateTime);
            set.DOScaleX (0, m_rotateTime);
            m_isSetBgopen = false;
        }
        else
        {
            set.DOScaleX (1, m_rotateTime);
            setBtn.DORotate (new Vector3 (0, 0, 180), m_rotateTime);
            m_isSetBgopen = true;
        }
    }

    //关闭开始界面
    public void CloseStartLayer()
    {
        // The menu is hidden through GameControll with alpha 0 and interaction turned off, and the
        // pushed icons are turned off as well.
        GameControll.Instance.SetLayerShowOrHide(m_canvasGroup, 0, false);
        IconPush.Instance.SetIcons(false);
        Debug.Log("StartLayer：Closed IconPush.");
    }

    //换肤按钮绑定的脚本
    private void OnSkinBtnClick()
    {

    }

    //分享按钮绑定的脚本
    private void OnShareBtnClick()
    {

    }

    //帮助按钮绑定的脚本
    private void OnHelpBtnClick()
    {

    }

    //接收电脑键盘ESC键输入
    private void getKeyboardEsc()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // In the Windows editor, Escape shows the in-game exit panel.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                ExitLayer.Instance.SetLayerShowOrHide(1, true);
            }

            if (Application.platform == RuntimePlatform.Android)
            {


                // On Android, the native side decides what happens. If it reports support for its
                // own exit, its exit dialog opens; otherwise the in-game panel is shown together
                // with the exit_game ad.
                bool isOppoExit = UnityCallJava.Instance.isSupportExit();
                if (isOppoExit)
                {
                    UnityCallJava.Instance.openExitGame();
                }
                else
                {
                    ExitLayer.Instance.SetLayerShowOrHide(1, true);
                    UnityCallJava.Instance.openAd("exit_game");
                }
            }
        }
    }
}
