/*
 * Shows promo icon buttons whose images and click targets come from UnityCallJava. SetIconImage
 * asks how many icons exist and gives each button an icon index: a fixed spread for 1 to 4 icons,
 * or four distinct random indices for 5 or more. SetSprite stores each index and loads the image
 * from its URL through SyncImage. A click reports the button's index and reshuffles all the
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconPush : MonoBehaviour
{
    private static IconPush _instance = null;

    /// <summary>
    /// Default indices 0 to 3, kept until SetSprite overwrites them.
    /// </summary>
    private int m_clickID01;
    private int m_clickID02=1;
    private int m_clickID03=2;
    private int m_clickID04=3;

    public Button m_iconBtn01;
    public Button m_iconBtn02;
    public Button m_iconBtn03;
    public Button m_iconBtn04;

    public static IconPush Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IconPush();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        m_iconBtn01.onClick.AddListener(OnBtnClicked01);
        m_iconBtn02.onClick.AddListener(OnBtnClicked02);
        m_iconBtn03.onClick.AddListener(OnBtnClicked03);
        m_iconBtn04.onClick.AddListener(OnBtnClicked04);
        if (GameData.Instance.m_isShowStartLayer)
        {
            SetIcons(true);

        }
        else
        {
            SetIcons(false);
        }
    }

    /// <summary>
    /// With a count below 1, no button is changed.
    /// </summary>
    void SetIconImage()
    {
        int iconCount = UnityCallJava.Instance.GetIconCount();
        print("Iocn count is " + iconCount);
        // Smaller counts repeat indices. For example, 3 icons give the buttons 0, 1, 2, 1.
        if (iconCount == 1)
        {
            SetSprite(1, 0);
            SetSprite(2, 0);
            SetSprite(3, 0);
            SetSprite(4, 0);
        }
        else if (iconCount == 2)
        {
            SetSprite(1, 0);
            SetSprite(2, 1);
            SetSprite(3, 0);
            SetSprite(4, 1);
        }
        else if (iconCount == 3)
        {
            SetSprite(1, 0);
            SetSprite(2, 1);
            SetSprite(3, 2);
            SetSprite(4, 1);
        }
        else if (iconCount == 4)
        {
            SetSprite(1, 0);
            SetSprite(2, 1);
            SetSprite(3, 2);
            SetSprite(4, 3);
        }
        else if (iconCount >= 5)
        {
            // Each draw repeats until it differs from the earlier ones. With five or more icons at
            // most three values are taken, so a free value always exists.
            int ranID01 = Random.Range(0, iconCount);
            int ranID02 = Random.Range(0, iconCount);
            while (ranID02 == ranID01)
            {
                ranID02 = Random.Range(0, iconCount);
            }
            int ranID03 = Random.Range(0, iconCount);
            while (ranID03 == ranID02 || ranID03 == ranID01)
            {
                ranID03 = Random.Range(0, iconCount);
            }
            int ranID04 = Random.Range(0, iconCount);
            while (ranID04 == ranID03 || ranID04 == ranID02 || ranID04 == ranID01)
            {
                ranID04 = Random.Range(0, iconCount);
            }
            SetSprite(1, ranID01);
            SetSprite(2, ranID02);
            SetSprite(3, ranID03);
            SetSprite(4, ranID04);
        }
    }

    /// <summary>
    /// A btnID outside 1 to 4 leaves the default image of button 1 and stores no index.
    /// </summary>
    void SetSprite(int btnID,int index)
    {
        string url = UnityCallJava.Instance.GetIconURL(index);
        print("图片地址：" + url);
        Image image =m_iconBtn01.GetComponent<Image>();
        switch (btnID)
        {
            case 1:
                image = m_iconBtn01.GetComponent<Image>();
                m_clickID01 = index;
                break;
            case 2:
                image = m_iconBtn02.GetComponent<Image>();
                m_clickID02 = index;
                break;
            case 3:
                image = m_iconBtn03.GetComponent<Image>();
                m_clickID03 = index;
                break;
            case 4:
                image = m_iconBtn04.GetComponent<Image>();
                m_clickID04 = index;
                break;
        }
        SyncImage.Instance.SetAsyncImage(url, image);
    }

    /// <summary>
    /// true shows the buttons. Only buttons 1 and 4 are toggled, and buttons 2 and 3 keep their
    /// active state.
    /// </summary>
    void HideIcon(bool isShow)
    {
        m_iconBtn01.gameObject.SetActive(isShow);
        m_iconBtn04.gameObject.SetActive(isShow);
    }

    public void SetIcons(bool show)
    {
        // Icons appear only when asked for and when at least one icon exists.
        if(show&& UnityCallJava.Instance.GetIconCount()>=1)
        {
            SetIconImage();
            HideIcon(true);
        }
        else
        {
            HideIcon(false);
        }
    }

    /// <summary>
    /// Reports the index first, before SetIconImage reassigns it.
    /// </summary>
    void OnBtnClicked01()
    {
        UnityCallJava.Instance.OnIconClicked(m_clickID01);
        SetIconImage();
    }
    void OnBtnClicked02()
    {
        UnityCallJava.Instance.OnIconClicked(m_clickID02);
        SetIconImage();
    }
    void OnBtnClicked03()
    {
        UnityCallJava.Instance.OnIconClicked(m_clickID03);
        SetIconImage();
    }
    void OnBtnClicked04()
    {
        UnityCallJava.Instance.OnIconClicked(m_clickID04);
        SetIconImage();
    }

}
