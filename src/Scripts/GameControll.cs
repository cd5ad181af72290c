/*
 * Runs one level of the rotating-cylinder game. On start it reads the stored level's rows from
 * GameData, colors the materials and UI from them, and builds two stacked containers under the
 * main cylinder, filling only the lower one. Each frame it copies the score to the text, raises
 * the stored best score and refreshes the progress slider from m_curTarget over m_targetCount.
 * FixedUpdate turns the main cylinder from a mouse drag in the Windows editor or a touch drag on
 * Android and iOS. CreateItemsToCylinder refills a moved container and counts m_itemCount up
 * toward m_targetCount, while Victory and ReviveGame store the next level or resume play.
 */
using UnityEngine;
using UnityEngine.UI;
using static XmlReader;
using DG.Tweening;

public class GameControll : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this scene's component, and read by other scripts through Instance.
    /// </summary>
    private static GameControll _instance;
    private Text m_scoreText;
    [HideInInspector]
    public int m_score;
    private GameObject m_mainCylinder;
    public GameObject[] m_prefabs;
    public GameObject[] m_prefabsPool;
    /// <summary>
    /// Local heights of the seven item slots, from top to bottom and 4 units apart. A container at
    /// height y gets its items from y+27 down to y+3.
    /// </summary>
    float[] m_posY = { 27, 23, 19, 15, 11, 7, 3 };
    public GameObject m_CylinderPrefab;
    GameObject cylinder01;
    GameObject cylinder02;
    bool isRotating;
    [HideInInspector]
    public bool m_isReviveGame;
    /// <summary>
    /// Starts true, so a drag stores the guide flag only after OpenNoviceGuide has set this to
    /// false.
    /// </summary>
    private bool m_isCloseGuide = true;
    private int m_hightScore;
    public GameObject m_noviceGuide;
    [SerializeField]
    public GameObject m_flutter;
    [HideInInspector]
    public LevelData[] m_dataLD;
    [HideInInspector]
    public ItemData[] m_dataID;
    public int m_reviveCount;
    public int m_maxReviveCount = 1;
    public Material m_dangerMaterial;
    public Material m_cylinderMaterial;
    public Material m_sectorMaterial;
    [HideInInspector]
    public int m_level;
    public Text m_curLevel;
    public Text m_nextLevel;
    [HideInInspector]
    public int m_targetCount;
    [HideInInspector]
    public int m_dangerColorID;
    /// <summary>
    /// Vertical gap between the two containers. The second container is spawned this far up, and
    /// MoveSign moves a container down by twice this gap.
    /// </summary>
    public float m_cylinderDistance = 28;
    public Slider m_slider;
    [HideInInspector]
    public int m_curTarget;
	[HideInInspector]
    public bool m_isVictory;
    [HideInInspector]
    public int m_maxLevel;
    /// <summary>
    /// Number of items spawned so far. Spawning stops once it equals m_targetCount.
    /// </summary>
    [HideInInspector]
    public int m_itemCount;
    public Text m_degreeText;
    public GameObject m_moveSign;
    public Image m_curBg;
    public Image m_scoreImg;
    public Text m_scoreTxt;

    public static GameControll Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameControll();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The order matters. The score text and main cylinder are found before ReadGameData colors the
    /// text and initPrefabsRandom parents containers under the cylinder, and the containers exist
    /// before they are looked up by the tags they were given.
    /// </summary>
    void Start()
    {
        m_scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
        m_mainCylinder = GameObject.Find("GameCylinder");
        // Both values are zeroed in PlayerPrefs before being read back, so every start of this
        // scene begins with score 0 and no revives used.
        PlayerPrefs.SetInt("ReviveCount", 0);
        PlayerPrefs.SetInt("CurSorce", 0);
        m_score = PlayerPrefs.GetInt("CurSorce", 0);
        m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
        m_scoreText.text = m_score.ToString();
        ReadGameData();
        m_curLevel.text = m_level.ToString();
        int nextlevel = m_level + 1;
        m_nextLevel.text = nextlevel.ToString();
        RefreshSlider();
        initPrefabsRandom(0);
        // This container is tagged Cylinder1 and stays empty until CreateItemsToCylinder fills it.
        initPrefabsRandom(m_cylinderDistance);
        
        cylinder01 = GameObject.FindGameObjectWithTag("Cylinder0");
        cylinder02 = GameObject.FindGameObjectWithTag("Cylinder1");
        m_hightScore = PlayerPrefs.GetInt("HightestScore", 0);
        AudioManger.Instance.SetAudioMute();
        int isNoviceGuide = PlayerPrefs.GetInt("IsNoviceGuide", 0);
        // The guide shows only while the key is missing or 0. A first drag sets it to 1.
        if (isNoviceGuide == 0)
        {
            OpenNoviceGuide();
        }
        m_degreeText.gameObject.SetActive(false);
        if (GameData.Instance.m_isShowStartLayer)
        {
            setSliderShow(false);//开始阶段滑动条隐藏
        }
        else {
            setSliderShow(true);//允许阶段滑动条显示
        }
        UnityCallJava.Instance.TJCustomEvent("zltq_level", "start");
    }
    public void setSliderShow(bool isShow)
    {
        m_scoreText.gameObject.SetActive(isShow);
        m_slider.gameObject.SetActive(isShow);
    }

    void Update()
    {
        m_scoreText.text = m_score.ToString();
        FlushHightestScore();
        RefreshSlider();
        IsCompleteNoviceGuide();
    }
    
    /// <summary>
    /// Mouse input is used only in the Windows editor and touch only on Android and iOS, so other
    /// platforms get no rotation.
    /// </summary>
    void FixedUpdate()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            RotateCylinder();
        }
        if (Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OnTouchRotateObject();
        }
    }
    /// <summary>
    /// Marks the level won, fills the progress bar and stores the next level. A stored level of 3
    /// becomes 4, but a stored level equal to m_maxLevel keeps that value.
    /// </summary>
    public void Victory()
    {
        m_isVictory = true;
        m_curTarget =m_targetCount;
        int nextlevel = PlayerPrefs.GetInt("GameLevel",1);
        if (nextlevel == m_maxLevel)
        {
            nextlevel = m_maxLevel;
            Debug.Log("congratulation! you have arrive at max level!");
        }
        else {
            nextlevel = nextlevel+1;
        }
        PlayerPrefs.SetInt("GameLevel",nextlevel);
        VictoryLayer.Instance.ShowLayer();
    }

    private void RefreshSlider()
    {
        // Integer percent capped at 100. For example, m_curTarget 7 of 20 gives 700/20 = 35. It
        // needs a nonzero m_targetCount, which ReadGameData sets before the first call.
        int degree = m_curTarget*100/m_targetCount;
        if(degree>=100)
        {
            degree=100;
        }
        m_slider.value = degree;
        m_degreeText.text = "已完成：" + degree + "%";
    }

    //旋转母柱体
    void RotateCylinder()
    {
        if (GameData.Instance.m_isGameOver)
        {
            return;
        }
        float mouseInputX = Input.GetAxis("Mouse X");
        // isRotating stays true between the press and the release of the left button, and only
        // then does horizontal mouse motion count.
        if (Input.GetMouseButtonDown(0))
        {
            isRotating = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isRotating = false;
        }
        if (isRotating)
        {
            // A dead zone of ±0.1 ignores small jitter. A real drag also closes a showing guide
            // and stores the flag so the guide is not opened again.
            if (mouseInputX > 0.1 || mouseInputX < -0.1)
            {
                if (!m_isCloseGuide)
                {
                    PlayerPrefs.SetInt("IsNoviceGuide", 1);
                    CloseNoviceGuide();
                }
                if (m_mainCylinder)
                {
                    // Turns about Y against the mouse direction. For example, Mouse X 0.5 with
                    // m_rateMouse 10 turns the cylinder -5 degrees this step.
                    float newY = -mouseInputX * GameData.Instance.m_rateMouse;
                    m_mainCylinder.transform.Rotate(new Vector3(0, newY, 0));
                }
                
            }

        }
    }

    private void OnTouchRotateObject()
    {
        if(GameData.Instance.m_isGameOver)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (m_mainCylinder)
                {
                    Vector2 delPos = Input.GetTouch(0).deltaPosition;
                    // Dividing by the screen width keeps the turn independent of resolution. For
                    // example, 108 px on a 1080-wide screen with m_rateTouch 300 gives -30
                    // degrees.
                    float newY = -delPos.x*GameData.Instance.m_rateTouch/Screen.width;
                    m_mainCylinder.transform.Rotate(new Vector3(0, newY, 0));
                }

            }
        }
    }
    /// <summary>
    /// Spawns a container at height y as a child of the main cylinder. Only the container at y 0 is
    /// filled: slot 0 gets a random prefab from EggMove's safe set, and slots 1 to 6 get weighted
    /// picks, raising m_itemCount by seven.
    /// </summary>
    private void initPrefabsRandom(float y)
    {
        GameObject cylinder = Instantiate(m_CylinderPrefab, new Vector3(0, y, 0), Quaternion.identity);
        cylinder.transform.SetParent(m_mainCylinder.transform);
        if (y == 0)
        {
            cylinder.tag = "Cylinder0";
            for (int i = 0; i < m_posY.Length; i++)
            {
                if (i == 0)
                {
                    int safeIndex = Random.Range(0, EggMove.Instance.m_safePrefabs.Length);
                    GameObject safeItem = Instantiate(EggMove.Instance.m_safePrefabs[safeIndex], new Vector3(0, m_posY[i] + y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    safeItem.transform.SetParent(cylinder.transform);
                }
                else
                {
                    int index = ItemIndexWithPriority();
                    GameObject item = Instantiate(m_prefabs[index], new Vector3(0, m_posY[i] + y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    item.transform.SetParent(cylinder.transform);
                }
                m_itemCount = m_itemCount + 1;
            }
        }
        else {
            cylinder.tag = "Cylinder1";
        }
    }
    //在母柱体里生成棱柱体
    public void CreateItemsToCylinder(string cylinderName)
    {
        GameObject cylinder;
        if (cylinderName == "Cylinder0")
        {
            cylinder = cylinder01;
        }
        else
        {
            cylinder = cylinder02;
        }
        if (cylinder)
        {
            //删除圆柱体子物体
            for (int i = 0; i < cylinder.transform.childCount; i++)
            {
                Transform t = cylinder.transform.GetChild(i);
                if (t.name == "cylinder01" || t.name == "cylinder02"||t.name== "moveSign(Clone)")
                {
                    continue;
                }
                Destroy(t.gameObject);
            }

            for (int i = 0; i < m_posY.Length; i++)
            {
                // Worked example: with m_targetCount 20 and m_itemCount 17, slots 0 and 1 get
                // weighted items, slot 2 gets the last prefab in the pool, and the loop breaks at
                // 20, leaving slots 3 to 6 empty.
                if (m_itemCount == m_targetCount)
                {
                    break;
                }
                if (m_itemCount == m_targetCount - 1)
                {
                    GameObject windowItem = Instantiate(m_prefabsPool[m_prefabsPool.Length - 1], new Vector3(0, m_posY[i] + cylinder.transform.position.y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    windowItem.transform.SetParent(cylinder.transform);
                }
                else
                {
                    int index = ItemIndexWithPriority();
                    GameObject item = Instantiate(m_prefabs[index], new Vector3(0, m_posY[i] + cylinder.transform.position.y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    item.transform.SetParent(cylinder.transform);
                }
                m_itemCount = m_itemCount + 1;
            }
        }

    }

    /// <summary>
    /// When isLooked is true, the score is kept, play resumes through EggMove, and both counters
    /// rise by one. The gap between them, and so the slot of the final item, stays the same while
    /// the total grows. When it is false, the stored score is cleared and the settle layer opens.
    /// </summary>
    public void ReviveGame(int diaNum, bool isLooked)
    {
        ReviveLayer.Instance.CloseReviveLayer();
        if(isLooked)
        {
            PlayerPrefs.SetInt("CurSorce", m_score);
            EggMove.Instance.ContinueGame();
            m_itemCount++;
            m_targetCount++;
        }
        else
        {
            PlayerPrefs.SetInt("CurSorce", 0);
            SettleLayer.Instance.ShowLayer();
            Debug.Log("复活失败");
        }
        
    }

    public void SetGameStatue(int timeScale)
    {
        // Only whole values are possible: 0 pauses scaled time and 1 runs it normally.
        Time.timeScale = timeScale;
    }

    public int GetHightestScore()
    {
        m_hightScore = PlayerPrefs.GetInt("HightestScore", 0);
        return m_hightScore;
    }
    //最高记录
    private void FlushHightestScore()
    {
        // Runs every frame, so the stored best score rises as soon as the score passes it.
        int hightestScore = PlayerPrefs.GetInt("HightestScore", 0);
        if (m_score > hightestScore)
        {
            PlayerPrefs.SetInt("HightestScore", m_score);
        }
    }

    //设置层的显示与隐藏
    public void SetLayerShowOrHide(CanvasGroup CG, int alpha, bool isShow)
    {
        // alpha is an int, so the group is either fully hidden or fully shown. A hidden group also
        // stops taking input and blocking raycasts.
        CG.alpha = alpha;
        CG.interactable = isShow;
        CG.blocksRaycasts = isShow;
    }


    //关闭新手引导
    void CloseNoviceGuide()
    {
        if (m_noviceGuide)
        {
            m_noviceGuide.SetActive(false);
            m_isCloseGuide = true;
        }
    }
    
    //打开新手引导
    void OpenNoviceGuide()
    {
        if (m_noviceGuide)
        {
            m_noviceGuide.SetActive(true);
            m_isCloseGuide = false;
        }
    }
    /// <summary>
    /// Touch counterpart of the guide closing in RotateCylinder. It runs each frame until the guide
    /// is closed.
    /// </summary>
    void IsCompleteNoviceGuide()
    {
        if (!m_isCloseGuide && !GameData.Instance.m_isGameOver)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    PlayerPrefs.SetInt("IsNoviceGuide", 1);
                    CloseNoviceGuide();
                    m_isCloseGuide = true;
                }
            }
        }
    }

    /// <summary>
    /// Spawns floating score text under the object named Fullter, tinted with the level's danger
    /// color. The text rises to local y 350 while it scales to 1 over 0.3 s, then moves to 500 over
    /// 0.2 s and is destroyed.
    /// </summary>
    public void CreatFlutter(string score)
    {
        GameObject flutter= Instantiate(m_flutter, new Vector3(320, 606.4f, 0), Quaternion.identity);
        flutter.transform.SetParent(GameObject.Find("Fullter").transform);
        // Once the text is parented, this local position replaces the spawn position.
        flutter.transform.localPosition = new Vector3(0, 20, 0);
        flutter.transform.GetComponent<Text>().text = score;
        flutter.transform.GetComponent<Text>().color = GameData.Instance.m_colorsDanger[m_dangerColorID];
        flutter.transform.DOLocalMoveY(350,0.3f);
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(flutter.transform.DOScale(1, 0.3f));
        mySequence.Append(flutter.transform.DOLocalMoveY(500, 0.2f).OnComplete(() => { Destroy(flutter); }));
    }
    //读取表格数据
    void ReadGameData()
    {
        // The level stored under GameLevel (default 1) indexes both table arrays, so each array
        // needs an entry there. m_maxLevel is the last index of m_dataID, and the row's
        // itemColorId is one index shared by the danger colors, cylinder colors and backgrounds.
        m_dataLD = GameData.Instance.m_dataLD;
        m_dataID = GameData.Instance.m_dataID;
        m_maxLevel = m_dataID.Length - 1;
        m_level = PlayerPrefs.GetInt("GameLevel", 1);
        m_targetCount = m_dataLD[m_level].targetCount*2;
        m_dangerColorID = m_dataLD[m_level].itemColorId;
        InitPrefabs();
        m_dangerMaterial.color = GameData.Instance.m_colorsDanger[m_dangerColorID];
        m_scoreText.color = GameData.Instance.m_colorsDanger[m_dangerColorID];
        m_curBg.sprite = GameData.Instance.m_bgs[m_dangerColorID];
        m_sectorMaterial.color = GameData.Instance.m_colorsCylinder[m_dangerColorID];
        m_cylinderMaterial.color = GameData.Instance.m_colorsCylinder[m_dangerColorID];
        m_scoreTxt.color = GameData.Instance.m_colorsDanger[m_dangerColorID];
        m_scoreImg.color = GameData.Instance.m_colorsDanger[m_dangerColorID];
    }

    //初始化Prefabs
    void InitPrefabs()
    {
        // Item ids in the level row are 1-based into m_prefabsPool: id 3 puts m_prefabsPool[2]
        // into m_prefabs[i]. Entries of m_prefabs past the row's length keep their inspector
        // value.
        int count = m_dataID[m_level].items.Length;
        for (int i = 0; i < count; i++)
        {
            int index = m_dataID[m_level].items[i];
            m_prefabs[i] = m_prefabsPool[index - 1];
        }
    }

    //根据概率取Prefab
    private int ItemIndexWithPriority()
    {
        // Weighted pick: it draws from [0, sum*100) and returns the first index whose cumulative
        // range [first, second] holds the draw. With weights 2,3 and sum 5, a draw of 250 returns
        // 1, and a draw of 200 goes to index 0. It returns 1 when no range matches.
        int sumWeight = m_dataLD[m_level].sum*100;
        int weightRandomNum = Random.Range(0, sumWeight);
        int counts = m_dataLD[m_level].weights.Length;
        for (int i = 0; i < counts; i++)
        {
            int first = 0;
            int second=0;
            // The running total is rebuilt from index 0 on each pass, so second is the total of
            // weights 0 to i.
            for (int j = 0; j <= i; j++)
            {
                second =second+ PriorityToInt(j);
            }
            first = second-PriorityToInt(i);
            if (first<= weightRandomNum&&weightRandomNum<= second)
            {
                return i;
            }
        }
        return 1;
    }

    //数值整数化
    private int PriorityToInt(int index)
    {
        return m_dataLD[m_level].weights[index]*100;
    }
}
