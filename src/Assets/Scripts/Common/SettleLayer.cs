/*
 * Runs the level-failed panel. Start finds the "SettlePanel" CanvasGroup, hides it through
 * GameControll, finds the two buttons by object name and wires their handlers. ShowLayer is the
 * entry point for a failed level: it plays the lose sound, reports the level, fills in the level
 * label and completion percentage, shows the panel, then requests an ad and icons. Both buttons
 * reload "MainScene"; they differ only in the GameData flags they set, which choose whether the
 * start layer appears and whether play counts as over.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettleLayer : MonoBehaviour
{
    private static SettleLayer _instance;

    public static SettleLayer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SettleLayer();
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

    private Button m_againBtn;
    private Button m_homeBtn;

    public Text m_curLevelTxt;
    public Text m_degreeTxt;

    private void Start()
    {
        m_gameOverCG = GameObject.Find("SettlePanel").GetComponent<CanvasGroup>();
        GameControll.Instance.SetLayerShowOrHide(m_gameOverCG, 0,false);
        m_againBtn = GameObject.Find("againBtn").GetComponent<Button>();
        m_againBtn.onClick.AddListener(OnAgainBtnClick);
        m_homeBtn = GameObject.Find("homeBtn").GetComponent<Button>();
        m_homeBtn.onClick.AddListener(OnHomeBtnClick);
        // Fills the label at startup; RefreshSlider refills it when the panel opens.
        m_curLevelTxt.text = "第" + GameControll.Instance.m_level + "关";
    }
    private void RefreshSlider()
    {
        m_curLevelTxt.text = "第" + GameControll.Instance.m_level + "关";
        // Integer division truncates: 7 of 20 targets gives 700 / 20 = 35, shown as "35%".
        int degree = GameControll.Instance.m_curTarget * 100 / GameControll.Instance.m_targetCount;
        // Caps the value at 99 so the fail panel never shows 100%.
        if (degree >= 100) degree = 99;
        m_degreeTxt.text = "完成：" + degree + "%";
    }
    private void OnAgainBtnClick()
    {
        GameData.Instance.m_isShowStartLayer = false;
        // Unity finishes the scene load on the next frame, so the flags set after this call still
        // take effect for the reloaded scene.
        SceneManager.LoadScene("MainScene");
        GameData.Instance.m_isGameOver = false;
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_end", "restart");
    }
    private void OnHomeBtnClick()
    {
        SceneManager.LoadScene("MainScene");
        GameData.Instance.m_isShowStartLayer = true;
        GameData.Instance.m_isGameOver = true;
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_end", "back");
        AudioManger.Instance.LoopPlayBGM("bgmHall", 0.5f);
    }
    private void OnShareBtnClick()
    {

    }

    /// <summary>
    /// Sound, the report, then the refresh run before the panel is shown, so it opens with current
    /// text.
    /// </summary>
    public void ShowLayer()
    {
        AudioManger.Instance.OncePlay("lose", 1f);
        UnityCallJava.Instance.TJCustomEvent("zltq_end", GameControll.Instance.m_curLevel.text);
        RefreshSlider();
        GameControll.Instance.SetLayerShowOrHide(m_gameOverCG, 1, true);
        UnityCallJava.Instance.openAd("level_fail");
        IconPush.Instance.SetIcons(true);
    }
}
