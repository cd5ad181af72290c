/*
 * Holds settings shared by the whole game, plus level, item and endless-mode tables read from XML,
 * on one object that survives scene loads. The first instance's Awake marks the static isExist
 * flag, becomes Instance and loads the tables; a copy that arrives later destroys itself, so the
 * first copy's state stays in use. Start adapts touch sensitivity to the screen width and asks for
 * a banner ad. Other scripts read and write the public fields through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

// 游戏数据管理
public class GameData : MonoBehaviour
{
    //游戏模式
    public enum GameMode { EndlessMode, LevelMode };

    /// <summary>
    /// 是否已经存在实例
    /// </summary>
    static bool isExist = false;

    //静态实例
    private static GameData _instance;

    //在其他脚本中获取实例的方法
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameData();
            }

            return _instance;
        }
    }

    //关卡数据
    private List<XmlReader.LevelData> m_listLD;

    //关卡数据
    public XmlReader.LevelData[] m_dataLD;

    //Item数据
    private List<XmlReader.ItemData> m_listID;

    //Item数据
    public XmlReader.ItemData[] m_dataID;

    //无尽模式数据
    private List<XmlReader.EndlessData> m_listED;

    //无尽模式数据
    public XmlReader.EndlessData[] m_dataED;

    //背景图片
    public Sprite[] m_bgs;

    //颜色

    [SerializeField]
    public Color[] m_colorsDanger;
    [SerializeField]
    public Color[] m_colorsCylinder;


    //游戏模式默认是闯关模式
    [HideInInspector]
    public GameMode m_gameMode = GameMode.LevelMode;

    //是否显示开始界面
    public bool m_isShowStartLayer = true;

    //游戏是否处于结束阶段
    public bool m_isGameOver = true;   

    //球接收到空格键或点击时的弹力
    [SerializeField]
    public float m_bounceForce = 800;

    //球击中障碍后反弹的力量
    [SerializeField]
    public float m_bounceRadius = 500;

    //球穿过障碍的位置
    [SerializeField]
    public float m_breakPointY = -0.2f;

    //鼠标滑动速度控制
    [SerializeField]
    public float m_rateMouse = 10f;

    //手机触摸滑动控制
    [SerializeField]
    public float m_rateTouch = 260.0f;

    void Awake()
    {
        //保证在游戏的整个生命周期内，都只存在一个GameData实例
        if (!isExist)
        {
            //告诉Unity这个gameObject不能被销毁
            DontDestroyOnLoad(this.gameObject);

            //改变存在状态
            isExist = true;

            _instance = this;

            //初始化
            InitGameData();
        }
        else
        {
            // A copy brought in by a reloaded scene is removed together with its whole GameObject.
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Narrow screens (480 wide or less) get a higher touch rate of 320, and wide ones (over
        // 1080) get a lower 200. Widths in between keep the inspector value, which is 260 by
        // default.
        if (Screen.width <= 480)
        {
            m_rateTouch = 320.0f;
        }
        else if (Screen.width > 1080)
        {
            m_rateTouch = 200.0f;
        }

        UnityCallJava.Instance.openAd("banner");

    }

    //初始化游戏数据
    private void InitGameData()
    {
        //数据接口
        m_listLD = new List<XmlReader.LevelData>();
        m_listID = new List<XmlReader.ItemData>();
        m_listED = new List<XmlReader.EndlessData>();

        //读取游戏数据
        ReadGameData();
    }

    //读取游戏数据
    private void ReadGameData()
    {
        //读取关卡数据
        m_listLD = XmlReader.ReadLevelData("DataXML/LevelData");
        // Each table is read as a list and then copied into its public array.
        m_dataLD = m_listLD.ToArray();

        //Item数据
        m_listID = XmlReader.ReadItemData("DataXML/ItemData");
        m_dataID = m_listID.ToArray();

        //无尽模式数据
        m_listED = XmlReader.ReadEndlessData("DataXML/EndlessData");
        m_dataED = m_listED.ToArray();
    }
}
