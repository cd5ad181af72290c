/*
 * Runs one endless-mode session. Start takes the theme and item-weight data from GameData, builds
 * two stacked cylinders under GameCylinder and fills only the bottom one with items. FixedUpdate
 * spins GameCylinder from mouse drags in the Windows editor or from touch drags on Android and
 * iOS. Update shows the score, saves a new high score and closes the novice guide after the first
 * drag. Items are chosen by score-banded weights (PriorityToInt, ItemIndexWithPriority). The
 * revive and settle layers reach this class through Instance and call ReviveGame and
 * SetLayerShowOrHide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;

public class EndlessGameCtrl : MonoBehaviour
{
	private static EndlessGameCtrl _instance;
    public static EndlessGameCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EndlessGameCtrl();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // Instance returns this scene component only after this Awake has run, so other scripts
        // should use it from their Start or later.
        _instance = this;
    }


    private Text m_scoreText;
    [HideInInspector]
    public int m_score;
    private GameObject m_mainCylinder;
    public GameObject[] m_prefabsPool;
    public GameObject m_CylinderPrefab;
    private GameObject cylinder01;
    private GameObject cylinder02;

    private bool isRotating = false;
    //----------------------------------
    //根据死亡次数决定是否可以复活的变量
    [HideInInspector]
    public bool m_isReviveGame;
    private int m_hightScore;
    public int m_reviveCount = 0;
    //可以复活的次数
    public int m_maxReviveCount = 1;
    //----------------------------------
    private float[] m_posY = { 27.0f, 23.0f, 19.0f, 15.0f, 11.0f, 7.0f, 3.0f };

    //新手教程
    public GameObject m_noviceGuide;
    private bool m_isCloseGuide = true;
    //----------------------------------


    //飘分
    [SerializeField]
	public GameObject m_flutter;
	//----------------------------------

	public float m_cylinderDistance = 28.0f;
	[HideInInspector]
	public XmlReader.EndlessData[] m_dataED;

	//色系主题相关
	public Material m_dangerMaterial;
	public Material m_cylinderMaterial;
	public Material m_sectorMaterial;
	[HideInInspector]
	public int m_clearColorID;
	/// <summary>
	/// Picked once in ReadGameData and used to index m_colorsDanger, m_bgs and m_colorsCylinder, so
	/// those arrays need at least as many entries as m_colorsDanger.
	/// </summary>
	private int m_themeColorIndex;
	[HideInInspector]
	public GameObject m_failedCylinder;
    public GameObject m_moveSign;
    public Image m_curBg;
    //----------------------------------
    void Start ()
    {
        // These lookups must come before ReadGameData, which colours m_scoreText, and before
        // initPrefabsRandom, which parents the cylinders to m_mainCylinder.
        m_scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
        m_mainCylinder = GameObject.Find("GameCylinder");
        m_score = PlayerPrefs.GetInt("CurSorce", 0);
        m_scoreText.text = m_score.ToString();

        ReadGameData();
        initPrefabsRandom(0.0f);
		initPrefabsRandom(m_cylinderDistance);
		//管理场上的滚筒
		cylinder01 = GameObject.FindGameObjectWithTag("Cylinder0");
		cylinder02 = GameObject.FindGameObjectWithTag("Cylinder1");

    
        //是否拥有复活机制
        PlayerPrefs.SetInt("ReviveCount", 0);
        PlayerPrefs.SetInt("CurSorce", 0);
        m_hightScore = PlayerPrefs.GetInt("HightestScore",0);
        m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
        //暂时屏蔽音乐
        AudioManger.Instance.SetAudioMute();
        //新手教程
        int isNoviceGuide = PlayerPrefs.GetInt("IsNoviceGuide", 0);
        // The guide appears until a drag stores IsNoviceGuide as 1.
        if (isNoviceGuide == 0)
        {
            OpenNoviceGuide();
        }
        UnityCallJava.Instance.TJCustomEvent("zltq_unlimited", "start");
        IconPush.Instance.SetIcons(false);
    }
    
    void Update()
    {
        m_scoreText.text = m_score.ToString();
        // Checked every frame, so the high score pref is written as soon as the score passes it,
        // before the run ends.
        FlushHightestScore();
        IsCompleteNoviceGuide();
    }
    private void FixedUpdate()
    {
        // Mouse control runs only in the Windows editor and touch control only on Android and iOS,
        // so other platforms get no rotation.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            RotateCylinder();
        }

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
            OnTouchRotateObject();
    }
    private void RotateCylinder()
    {
        if (GameData.Instance.m_isGameOver)
        {
            return;
        }
        //旋转
        float mouseInputX = Input.GetAxis("Mouse X");
        //按下鼠标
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
            if (mouseInputX > 0.1 || mouseInputX < -0.1)
            {
                if (!m_isCloseGuide)
                {
                    PlayerPrefs.SetInt("IsNoviceGuide", 1);
                    CloseNoviceGuide();
                }
                if (m_mainCylinder)
                {
                    // The sign is inverted and the value is scaled by m_rateMouse, giving degrees
                    // about the Y axis for this step.
                    float newY = -mouseInputX * GameData.Instance.m_rateMouse;
                    m_mainCylinder.transform.Rotate(new Vector3(0, newY, 0));
                }
            }
        }
    }
    private void OnTouchRotateObject()
    {
        if (GameData.Instance.m_isGameOver)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved && m_mainCylinder)
            {
                Vector2 DeltaPos = Input.GetTouch(0).deltaPosition;
                // Dividing by screen width ties the angle to the fraction of the screen swiped.
                // For example, a 100-pixel drag on a 1000-pixel-wide screen with m_rateTouch 360
                // turns the cylinder by -36 degrees.
                float newY = (-DeltaPos.x) * GameData.Instance.m_rateTouch / Screen.width;
                m_mainCylinder.transform.Rotate(new Vector3(0,
                     newY, 0));
            }
        }

    }

    private void initPrefabsRandom(float y)
    {
        GameObject cylinder = Instantiate(m_CylinderPrefab, new Vector3(0.0f, y, 0.0f), Quaternion.identity);
        cylinder.transform.SetParent(m_mainCylinder.transform);
        // Only the cylinder at y 0 is filled here. Its top slot (27) always gets a random safe
        // prefab and the other six get weighted picks. Cylinder1 starts empty until
        // CreateItemsToCylinder fills it.
        if (y == 0.0f)
        {
            cylinder.tag = "Cylinder0";
            for (int i = 0; i < m_posY.Length; i++)
            {
                if (i == 0)
                {
                    //随机安全道具
                    int safeIndex = UnityEngine.Random.Range(0, EggMove.Instance.m_safePrefabs.Length);
                    GameObject item = Instantiate(EggMove.Instance.m_safePrefabs[safeIndex], new Vector3(0.0f, m_posY[i]+y, 0.0f), Quaternion.Euler(new Vector3(-90.0f, 0.0f, 0.0f)));
                    item.transform.SetParent(cylinder.transform);

                }
                else
                {                  
                    int index = ItemIndexWithPriority();
                    GameObject item = Instantiate(m_prefabsPool[index], new Vector3(0.0f, m_posY[i] + y, 0.0f), Quaternion.Euler(new Vector3(-90.0f, 0.0f, 0.0f)));
                    item.transform.SetParent(cylinder.transform);
                }

            }
        }
        else
        {
            cylinder.tag = "Cylinder1";
        }

    }

    //清理滚筒里的道具并重新生成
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
            for (int i = 0; i < cylinder.transform.childCount; i++)
            {
                Transform trans = cylinder.transform.GetChild(i);
                // Children with these names are the cylinder's own parts and are kept. Everything
                // else is treated as an item.
                if (trans.name == "cylinder01" || trans.name == "cylinder02" || trans.name == "moveSign(Clone)")
                {
                    continue;
                }
                
                Debug.Log(trans.name);
                Destroy(trans.gameObject);
            }
			// Unlike the first fill, all seven slots, including the top one, get weighted picks
			// with no forced safe item.
			for (int i = 0; i < m_posY.Length; i++)
			{                
				int index = ItemIndexWithPriority();
				// Positions are in world space, so the cylinder's current y is added to each slot
				// height.
				GameObject item = Instantiate(m_prefabsPool[index], new Vector3(0.0f, m_posY[i]+cylinder.transform.position.y, 0.0f), Quaternion.Euler(new Vector3(-90.0f, 0.0f, 0.0f)));
				item.transform.SetParent(cylinder.transform);

			}
           
        }
    }
   // 复活游戏
    public void ReviveGame(int diaNum,bool isLooked)
    {
        EndlessReviveLayer.Instance.CloseReviveLayer();
        if (isLooked)
        {
            PlayerPrefs.SetInt("CurSorce", m_score);
            EggMove.Instance.ContinueGame();
            return;
        }
        else
        {
            PlayerPrefs.SetInt("CurSorce", 0);
            EndlessSettleLayer.Instance.ShowLayer();
            Debug.Log("复活失败");
        }
    }
    public void SetGameStatue(int timeScale)
    {
        // Callers pass 0 to freeze physics and tweens that use scaled time, and 1 to resume.
        Time.timeScale = timeScale;
    }
    public void QuitGame()
    {
        Application.Quit();
    }

    public int GetHightestScore()
    {
        m_hightScore = PlayerPrefs.GetInt("HightestScore", 0);
        return m_hightScore;
    }
    private void FlushHightestScore()
    {
        int value = PlayerPrefs.GetInt("HightestScore", 0);
        if (m_score > value)
        {
            PlayerPrefs.SetInt("HightestScore", m_score);
        }
    }
    /// <summary>
    /// Because alpha is an int, a panel can only be fully hidden (0) or fully shown (1). Input
    /// blocking follows isShow.
    /// </summary>
    public void SetLayerShowOrHide(CanvasGroup CG, int alpha, bool isShow)
    {
        CG.alpha = alpha;
        CG.interactable = isShow;
        CG.blocksRaycasts = isShow;
    }
    private void CloseNoviceGuide()
    {
        if (m_noviceGuide)
        {
            m_noviceGuide.SetActive(false);
            m_isCloseGuide = true;
        }
    }
    private void OpenNoviceGuide()
    {
        if (m_noviceGuide)
        {
            m_noviceGuide.SetActive(true);
            m_isCloseGuide = false;
        }
    }
    /// <summary>
    /// This is the touch path for ending the guide. The mouse path is inside RotateCylinder.
    /// </summary>
    private void IsCompleteNoviceGuide()
    {
        if (m_isCloseGuide == false && GameData.Instance.m_isGameOver == false)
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
    /// The spawn position is replaced at once by the local position below. The text rises to local
    /// y 350 over 0.3s while the sequence scales it to 1 over 0.3s, then moves it to 500 over 0.2s
    /// and destroys it.
    /// </summary>
    public void CreatFlutter(string score)
	{
		
		GameObject flutter = Instantiate(m_flutter, new Vector3(320.0f, 640.0f - 33.6f, 0.0f), Quaternion.identity);
		flutter.transform.SetParent(GameObject.Find("Fullter").transform);
		flutter.transform.localPosition = new Vector3(0, 20, 0);
		flutter.transform.GetComponent<Text>().text = score;
		flutter.transform.GetComponent<Text>().color = GameData.Instance.m_colorsDanger[m_themeColorIndex];
		flutter.transform.DOLocalMoveY(350.0f, 0.3f);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(flutter.transform.DOScale(1.0f,0.3f)).Append(flutter.transform.DOLocalMoveY(500.0f,0.2f).OnComplete(()=> {
			Destroy(flutter);
		}));
        
	}

	/// <summary>
	/// 根据游戏数据---来设置随机色系、背景图------
	/// </summary>
	private void ReadGameData()
	{
		// Takes the weight table that PriorityToInt reads. This call must run before any item is
		// created.
		m_dataED = GameData.Instance.m_dataED;
		m_themeColorIndex = UnityEngine.Random.Range(0, GameData.Instance.m_colorsDanger.Length);
		m_dangerMaterial.color = GameData.Instance.m_colorsDanger[m_themeColorIndex];
		m_scoreText.color = GameData.Instance.m_colorsDanger[m_themeColorIndex];
		m_curBg.sprite = GameData.Instance.m_bgs[m_themeColorIndex];
		m_sectorMaterial.color = GameData.Instance.m_colorsCylinder[m_themeColorIndex];
		m_cylinderMaterial.color = GameData.Instance.m_colorsCylinder[m_themeColorIndex];
	}
	/// <summary>
	/// 根据权重转换成整数
	/// </summary>
	/// <returns></returns>
	private int PriorityToInt(int index)
	{
		// Stays 1 only for a negative score. Otherwise the score band selects one column of the
		// entry's weights. For example, a score of 60 uses weights[2] times 100.
		int weight = 1;
		// 0--20
		if (m_score >= 0 && m_score <= 20 )
		{
			weight = m_dataED[index].weights[0] * 100;
		}
		// 21--50
		else if (m_score > 20 && m_score <= 50)
		{
			weight = m_dataED[index].weights[1] * 100;
		}
		// 51--100
		else if (m_score > 50 && m_score <= 100)
		{
			weight = m_dataED[index].weights[2] * 100;
		}
		// 101--180
		else if (m_score > 100 && m_score <= 180)
		{
			weight = m_dataED[index].weights[3] * 100;
		}
		// 181--250
		else if (m_score > 180 && m_score <= 250)
		{
			weight = m_dataED[index].weights[4] * 100;
		}
		// 251--350
		else if (m_score >250 && m_score <= 350)
		{
			weight = m_dataED[index].weights[5] * 100;
		}
		// 351--500
		else if (m_score > 350 && m_score <= 500)
		{
			weight = m_dataED[index].weights[6] * 100;
		}
		// 501--800
		else if (m_score > 500 && m_score <= 800)
		{
			weight = m_dataED[index].weights[7]* 100;
		}
		// 801--1500
		else if (m_score > 800 && m_score <= 1500)
		{
			weight = m_dataED[index].weights[8] * 100;
		}
		// 1501--3000
		else if (m_score > 1500 && m_score <= 3000)
		{
			weight = m_dataED[index].weights[9] * 100;
		}
		else if (m_score > 3000)
		{
			weight = m_dataED[index].weights[9] * 100;
		}
		
		return weight;
	}

	/// <summary>
	/// 根据权重(概率)来创建-----
	/// </summary>
	private int ItemIndexWithPriority()
	{
		// The last table entry's weight serves as the total and is never returned. Walking the
		// entries, each range covers from the running sum before an entry up to the sum after it,
		// with both ends included. For example, weights 2, 3, 5 give a total of 500 and a random
		// value from 0 to 499. Values 0 to 200 return 0 and 201 to 499 return 1. If nothing
		// matches, 0 is returned.
		int totalWeightValue ;
		int len = m_dataED.Length - 1;
		// 根据当前分数阶段计算权重总值
		totalWeightValue = PriorityToInt(len);
		int randomValue = UnityEngine.Random.Range(0, totalWeightValue);
		//根据(当前分数阶段)things长度区间来判断返回随机几号预制件
		for (int i = 0; i < len; i++)
		{
			int left = 0;
			int right = 0;
			for (int j = 0; j <= i; j++)
			{
				right += PriorityToInt(j);
			}
			left = right - PriorityToInt(i);
			if (left <= randomValue && randomValue <= right)
			{
				return i;
			}
		}
		return 0;
	}
}
