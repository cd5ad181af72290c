/*
 * Manages the game-over panel. It is hidden at Start. ShowLayer plays the lose sound, fills in the
 * current and high scores, shows the panel and opens an ad. The buttons either reload EndlessScene
 * for another run or return to MainScene, setting GameData flags on the way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndlessSettleLayer : MonoBehaviour {

	private static EndlessSettleLayer _instance;
	public static EndlessSettleLayer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EndlessSettleLayer();
			}

			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}
	private CanvasGroup m_gameOverCG;
	private Button m_againBtn;
	private Button m_homeBtn;
	public Text m_curText;
	public Text m_higText;
	void Start () {
		m_gameOverCG = GameObject.Find("SettlePanel").GetComponent<CanvasGroup>();
		// Depends on EndlessGameCtrl's Awake having set Instance before this Start.
		EndlessGameCtrl.Instance.SetLayerShowOrHide(m_gameOverCG, 0, false);
		m_againBtn = GameObject.Find("againBtn").GetComponent<Button>();
		m_againBtn.onClick.AddListener(OnAgainBtnClick);
		m_homeBtn = GameObject.Find("homeBtn").GetComponent<Button>();
		m_homeBtn.onClick.AddListener(OnHomeBtnClick);
	}
	/// <summary>
	/// 刷新文本
	/// </summary>
	private void RefreshText()
	{
		m_higText.text = EndlessGameCtrl.Instance.GetHightestScore().ToString();
		m_curText.text = EndlessGameCtrl.Instance.m_score.ToString();
	}
	private void OnAgainBtnClick()
	{
		// LoadScene finishes on the next frame, so the flag set below is already in place when the
		// new scene starts.
		SceneManager.LoadScene("EndlessScene");
		UnityCallJava.Instance.TJCustomEvent("zltq_tap_end", "restart");
        GameData.Instance.m_isGameOver = false;
    }
	private void OnHomeBtnClick()
	{
		SceneManager.LoadScene("MainScene");
        // These flags are read by MainScene code to show its start layer with no game running.
        GameData.Instance.m_isShowStartLayer = true;
        GameData.Instance.m_isGameOver = true;
        UnityCallJava.Instance.TJCustomEvent("zltq_tap_end", "back");
        AudioManger.Instance.LoopPlayBGM("bgmHall", 0.5f);
	}
	private void OnShareBtnClick()
	{
		
	}
	public void ShowLayer()
	{
		// This is the last step for both the revive layer's pass, close and timeout paths and for
		// a declined revive in ReviveGame.
		AudioManger.Instance.OncePlay("lose", 1.0f);
		UnityCallJava.Instance.TJCustomEvent("zltq_end", EndlessGameCtrl.Instance.m_score.ToString());
		RefreshText();
		EndlessGameCtrl.Instance.SetLayerShowOrHide(m_gameOverCG, 1, true);
		UnityCallJava.Instance.openAd("level_fail");
        IconPush.Instance.SetIcons(true);
	}
}
