/*
 * Controls the revive panel after a failed level. CheckReviveResult opens it with a 9-second
 * countdown only while the stored revive count is below GameControll's maximum, and otherwise goes
 * straight to the settle layer. While the panel is open, Update spins the timer background, pulses
 * the heart and counts down, and the countdown reaching -1 closes the panel. The skip and close
 * buttons clear the stored score and show the settle layer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReviveLayer : MonoBehaviour
{
    private static ReviveLayer _instance = null;

    private CanvasGroup m_reviveCG;
    [SerializeField]
    private int m_timer = 9;
    private Button m_freeReviveBtn;
    private Button m_diaReviveBtn;
    private Button m_passBtn;
    private Button m_closeBtn;
    private Button m_addBtn;
    private Text m_timeTxt;
    private Text m_diaNumTxt;
    /// <summary>
    /// Seconds left until the next countdown tick.
    /// </summary>
    private float m_intervalTime = 1f;
    public Text m_text;
    private Image m_heart;
    private Image m_timerBg;
    /// <summary>
    /// Built in Start and paused, and played only while the countdown runs.
    /// </summary>
    Sequence sequence;
    public bool m_isOpenTimer;

    public static ReviveLayer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ReviveLayer();
            }
            return _instance;
        }
    }
    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        m_reviveCG = GameObject.Find("RevivePanel").GetComponent<CanvasGroup>();
        // The panel is hidden through its CanvasGroup rather than deactivated.
        GameControll.Instance.SetLayerShowOrHide(m_reviveCG, 0, false);
        m_freeReviveBtn = GameObject.Find("freeReviveBtn").GetComponent<Button>();
        m_freeReviveBtn.onClick.AddListener(OnFreeReviveBtnClick);
        m_passBtn = GameObject.Find("passBtn").GetComponent<Button>();
        m_passBtn.onClick.AddListener(OnPassBtnClick);
        m_closeBtn = GameObject.Find("closeBtn").GetComponent<Button>();
        m_closeBtn.onClick.AddListener(OnCloseBtnClick);
        m_timeTxt = GameObject.Find("timer").GetComponent<Text>();
        m_timeTxt.text = m_timer.ToString();
        m_timerBg= GameObject.Find("timeBG").GetComponent<Image>();
        m_heart = GameObject.Find("heart").GetComponent<Image>();
        sequence = DOTween.Sequence();
        sequence.Append(m_heart.transform.DOScale(1.3f, 0.5f))
            .Append(m_heart.transform.DOScale(1f, 0.5f)).SetLoops(-1);
        sequence.Pause();
    }

    void Update()
    {
        ShowReviveLayer();
    }

    public void CheckReviveResult()
    {
        GameControll.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
        // The count is reread from PlayerPrefs, where the free-revive button stores it.
        if (GameControll.Instance.m_reviveCount < GameControll.Instance.m_maxReviveCount)
        {
            m_isOpenTimer = true;
            m_timer = 9;
            m_timeTxt.text = m_timer.ToString();
            ShowLayer();
        }
        else
        {
            OnPassBtnClick();
        }
    }

    private void RefreshSlider()
    {
        // The percent remaining is floored at 1. For example, 19 of 20 gives 5, and 20 of 20 gives
        // 0, shown as 1.
        int remaining = 100-GameControll.Instance.m_curTarget * 100 / GameControll.Instance.m_targetCount;
        if(remaining<=1)
        {
            remaining = 1;
        }
        m_text.text = "剩余：" + remaining + "%";
    }

    /// <summary>
    /// Called every frame but acts only while m_isOpenTimer is set. Time.deltaTime follows
    /// Time.timeScale, so SetGameStatue(0) also freezes the spin and the countdown.
    /// </summary>
    public void ShowReviveLayer()
    {
        if (m_isOpenTimer)
        {
            sequence.Play();
            m_timerBg.transform.localRotation *= Quaternion.Euler(0, 0, -60 * Time.deltaTime);
            // Ticks once per second with a sound. From 9 the display shows 8 down to 0 and then
            // -1, about ten seconds in all.
            if (m_timer > -1)
            {
                m_intervalTime = m_intervalTime - Time.deltaTime;
                if (m_intervalTime <= 0)
                {
                    AudioManger.Instance.OncePlay("revive", 1);
                    m_intervalTime = 1;
                    m_timer = m_timer - 1;
                    m_timeTxt.text = m_timer.ToString();
                }
            }
            // Closing clears m_isOpenTimer, so this runs only once per opening.
            if (m_timer == -1)
            {
                m_timeTxt.text = m_timer.ToString();
                OnCloseBtnClick();
            }
        }
    }

    public void ShowLayer()
    {
        UnityCallJava.Instance.TJCustomEvent("zltq_end", GameControll.Instance.m_curLevel.text);
        RefreshSlider();
        GameControll.Instance.SetLayerShowOrHide(m_reviveCG, 1, true);
        IconPush.Instance.SetIcons(true);
    }

    /// <summary>
    /// Only stops the countdown, requests the ad and stores the incremented revive count. The panel
    /// itself is not closed here.
    /// </summary>
    private void OnFreeReviveBtnClick()
    {
        m_isOpenTimer = false;
        UnityCallJava.Instance.openAd("level_fail_mfzs");
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_revive", "video");
        GameControll.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
        GameControll.Instance.m_reviveCount++;
        PlayerPrefs.SetInt("ReviveCount", GameControll.Instance.m_reviveCount);
    }

    private void OnDiaReviveBtnClick()
    {
        CloseReviveLayer();
        GameControll.Instance.ReviveGame(10, true);
    }

    /// <summary>
    /// Public because CheckReviveResult also uses it when no revives are left.
    /// </summary>
    public void OnPassBtnClick()
    {
        PlayerPrefs.SetInt("CurSorce", 0);
        CloseReviveLayer();
        SettleLayer.Instance.ShowLayer();
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_revive", "skip");
    }

    private void OnCloseBtnClick()
    {
        PlayerPrefs.SetInt("CurSorce", 0);
        CloseReviveLayer();
        SettleLayer.Instance.ShowLayer();
    }

    private void OnAddBtnClick()
    {
    }

    public void CloseReviveLayer()
    {
        // Stopping the timer first keeps a hidden panel from counting down.
        m_isOpenTimer = false;
        GameControll.Instance.SetLayerShowOrHide(m_reviveCG, 0, false);
    }
}
