/*
 * Drives the revive prompt shown after a failure. CheckReviveResult opens it with a countdown from
 * 9 while revives remain, and otherwise skips straight to the settle layer. While open, each
 * Update spins the timer background, plays the looping heart pulse and ticks the count down once a
 * second. At -1 it closes the prompt the same way as the close button. The free-revive button only
 * stops the timer, plays an ad and counts the revive, so the panel stays up until ReviveGame or
 * another button closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class EndlessReviveLayer : MonoBehaviour {

	private static EndlessReviveLayer _instance;
	public static EndlessReviveLayer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EndlessReviveLayer();
			}

			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}
	//-------------
	private CanvasGroup m_reviveCG;
	private Button m_freeReviveBtn;
	private Button m_diaReviveBtn;
	private Button m_passBtn;
	private Button m_closeBtn;
	private Button m_addBtn;

	//时钟
	private Text m_timeTxt;
	[SerializeField]
	private int m_timer = 9;
	private float m_intervalTime = 1.0f;
	private Text m_diaNumTxt;

	private Image m_heart;
	private Image m_timerBg;
	private Sequence sequence;
	public bool m_isOpenTimer = false;
	public Text m_higText;
	public Text m_curText;
	void Start () {
		
		m_reviveCG = GameObject.Find("RevivePanel").GetComponent<CanvasGroup>();
		// Relies on EndlessGameCtrl.Instance having its Awake already run. The panel starts hidden
		// and ignores input.
		EndlessGameCtrl.Instance.SetLayerShowOrHide(m_reviveCG,0, false);
		m_freeReviveBtn = GameObject.Find("freeReviveBtn").GetComponent<Button>();
		m_freeReviveBtn.onClick.AddListener(OnFreeReviveBtnClick);
		m_passBtn = GameObject.Find("passBtn").GetComponent<Button>();
		m_passBtn.onClick.AddListener(OnPassBtnClick);
		m_closeBtn = GameObject.Find("closeBtn").GetComponent<Button>();
		m_closeBtn.onClick.AddListener(OnCloseBtnClick);
		m_timeTxt= GameObject.Find("timer").GetComponent<Text>();
		m_timeTxt.text = m_timer.ToString();
		
		m_timerBg= GameObject.Find("timeBG").GetComponent<Image>();
		m_heart = GameObject.Find("heart").GetComponent<Image>();
		sequence = DOTween.Sequence();
		// SetLoops(-1) repeats the pulse forever, and it stays paused until ShowReviveLayer plays
		// it.
		sequence.Append(m_heart.transform.DOScale(1.3f, 0.5f)).Append(m_heart.transform.DOScale(1.0f, 0.5f)).SetLoops(-1);
		sequence.Pause();
	}

	// Update is called once per frame
	void Update () {
		ShowReviveLayer();
	}
	/// <summary>
	/// 检查复活次数是否合法
	/// </summary>
	public void CheckReviveResult()
	{
		//观看广告后复活次数要增加
		EndlessGameCtrl.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount",0);
		if (EndlessGameCtrl.Instance.m_reviveCount < EndlessGameCtrl.Instance.m_maxReviveCount)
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
	/// <summary>
	/// 刷新文本
	/// </summary>
	private void RefreshText()
	{
		m_higText.text = EndlessGameCtrl.Instance.GetHightestScore().ToString();
		m_curText.text = EndlessGameCtrl.Instance.m_score.ToString();
	}
	//是否打开计时器 并开启功能
	public void ShowReviveLayer()
	{
		if (m_isOpenTimer )
		{
			sequence.Play();
			// Spins the timer background at -60 degrees per second, independent of frame rate.
			m_timerBg.transform.localRotation*= Quaternion.Euler(0, 0, - 60 * Time.deltaTime);
			// Starting from 9, one tick per second reaches -1 after about ten seconds.
			// CloseReviveLayer then clears m_isOpenTimer, so the timeout runs once.
			if (m_timer > -1)
			{
				m_intervalTime -= Time.deltaTime;
				if (m_intervalTime <= 0)
				{
					AudioManger.Instance.OncePlay("revive",1.0f);
					m_intervalTime = 1.0f;
					m_timer--;
					m_timeTxt.text = m_timer.ToString();
				}
			}
			if (m_timer == -1)
			{
				m_timeTxt.text = m_timer.ToString();
				OnCloseBtnClick();
			}
			
		}
	}
	/// <summary>
	/// 显示复活界面
	/// </summary>
	public void ShowLayer()
	{
		UnityCallJava.Instance.TJCustomEvent("zltq_end", EndlessGameCtrl.Instance.m_score.ToString());
		RefreshText();
		EndlessGameCtrl.Instance.SetLayerShowOrHide(m_reviveCG, 1, true);
        IconPush.Instance.SetIcons(true);
    }
	private void OnFreeReviveBtnClick()
	{
        m_isOpenTimer = false;
        UnityCallJava.Instance.openAd("level_fail_mfzs");
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_revive", "video");
        EndlessGameCtrl.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
        EndlessGameCtrl.Instance.m_reviveCount++;
        PlayerPrefs.SetInt("ReviveCount", EndlessGameCtrl.Instance.m_reviveCount);
    }
    private void OnDiaReviveBtnClick()
	{
		CloseReviveLayer();
		EndlessGameCtrl.Instance.ReviveGame(10, true);
		
	}
	/// <summary>
	/// Public because CheckReviveResult also calls it when no revives are left. Clearing CurSorce
	/// stops the next run from starting with this score.
	/// </summary>
	public void OnPassBtnClick()
	{
		PlayerPrefs.SetInt("CurSorce", 0);
		CloseReviveLayer();
		EndlessSettleLayer.Instance.ShowLayer();
		UnityCallJava.Instance.TJCustomEvent("zltq_tap_revive", "skip");



	}
	/// <summary>
	/// Does the same as the pass button but sends no analytics event.
	/// </summary>
	private void OnCloseBtnClick()
	{
		PlayerPrefs.SetInt("CurSorce", 0);
		CloseReviveLayer();
		EndlessSettleLayer.Instance.ShowLayer();
		
	}
	private void OnAddBtnClick()
	{

	}
	public void CloseReviveLayer()
	{
		m_isOpenTimer = false;
		// Stopping the timer first keeps Update from counting down or timing out while the panel
		// is hidden.
		EndlessGameCtrl.Instance.SetLayerShowOrHide(m_reviveCG, 0,false);
	}
}
