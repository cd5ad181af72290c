/*
 * Runs the level-won panel. Start finds the "VictoryPanel" CanvasGroup and hides it, and wires the
 * inspector-assigned buttons. ShowLayer plays the win sound, reports the level, shows the panel
 * and requests an ad and icons. Next reloads "MainScene" with the start layer off and play not
 * over, and hides the icons. Home reloads it with the start layer on, play marked over, and the
 * hall music looping.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VictoryLayer : MonoBehaviour
{
    private static VictoryLayer _instance;

    public static VictoryLayer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VictoryLayer();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // Assigning here lets Instance return the scene's component once it has awoken.
        _instance = this;
    }

    private CanvasGroup m_gameOverCG;
    public Button m_nextBtn;
    public Button m_homeBtn;

    public Text m_passTxt;

    private void Start()
    {
        m_gameOverCG = GameObject.Find("VictoryPanel").GetComponent<CanvasGroup>();
        GameControll.Instance.SetLayerShowOrHide(m_gameOverCG, 0,false);

        m_nextBtn.onClick.AddListener(OnNextBtnClick);
        m_homeBtn.onClick.AddListener(OnHomeBtnClick);
        m_passTxt.text = "第" + GameControll.Instance.m_level + "关";
    }
    private void Update()
    {
        // Rewrites the label every frame, so it follows any change to m_level while the panel is
        // visible.
        m_passTxt.text = "第" + GameControll.Instance.m_level + "关";
    }
    private void OnNextBtnClick()
    {
        SceneManager.LoadScene("MainScene");
        GameData.Instance.m_isShowStartLayer = false;
        GameData.Instance.m_isGameOver = false;
        IconPush.Instance.SetIcons(false);
    }
    private void OnHomeBtnClick()
    {
        SceneManager.LoadScene("MainScene");
        GameData.Instance.m_isShowStartLayer = true;
        GameData.Instance.m_isGameOver = true;
        AudioManger.Instance.LoopPlayBGM("bgmHall", 0.5f);
    }
    private void OnShareBtnClick()
    {

    }

    public void ShowLayer()
    {
        AudioManger.Instance.OncePlay("win", 1f);
        UnityCallJava.Instance.TJCustomEvent("zltq_end", GameControll.Instance.m_curLevel.text);
        GameControll.Instance.SetLayerShowOrHide(m_gameOverCG, 1, true);
        UnityCallJava.Instance.openAd("level_win");
        IconPush.Instance.SetIcons(true);
    }
}
