/*
 * Controls a quit-confirmation panel by switching its CanvasGroup on and off. Other scripts reach
 * it through the static Instance, which Awake points at this scene object, and call
 * SetLayerShowOrHide. The panel's continue button hides it again and its exit button quits the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;

//退出程序的界面
public class ExitLayer : MonoBehaviour
{
    private static ExitLayer _instance;

    public static ExitLayer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ExitLayer();
            }
            return _instance;
        }
    }

    //Canvas控制
    private CanvasGroup m_exitCG;

    //继续游戏
    private Button m_continueBtn;

    //退出
    private Button m_exitBtn;

    void Awake()
    {
        // Assigned in Awake, which runs before any Start, so a caller that uses Instance from its
        // Start gets this object.
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_exitCG = GetComponent<CanvasGroup>();

        // Both buttons are found by GameObject name across the whole scene, so renaming
        // btnContinue or btnExit breaks these lookups.
        m_continueBtn = GameObject.Find("btnContinue").GetComponent<Button>();
        m_continueBtn.onClick.AddListener(OnContinueBtnClick);

        m_exitBtn = GameObject.Find("btnExit").GetComponent<Button>();
        m_exitBtn.onClick.AddListener(OnExitBtnClick);

    }

    //继续游戏逻辑
    private void OnContinueBtnClick()
    {
        SetLayerShowOrHide(0, false);
    }

    //退出逻辑
    private void OnExitBtnClick()
    {
        Application.Quit();
    }


    //隐藏显示提示界面
    public void SetLayerShowOrHide(int alpha, bool isShow)
    {
        // Because alpha is an int, 0 means hidden and 1 means fully shown; interactable and
        // blocksRaycasts follow isShow, so a hidden panel does not catch clicks.
        m_exitCG.alpha = alpha;
        m_exitCG.interactable = isShow;
        m_exitCG.blocksRaycasts = isShow;
    }

}
