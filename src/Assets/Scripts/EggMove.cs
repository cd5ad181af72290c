/*
 * Drives the player's egg, a Rigidbody falling at a capped speed. It bounces on safe pieces, ends
 * the run on danger pieces and smashes rings when charged. Other scripts reach it through the
 * static Instance set in Awake and change two counters: m_breakForce, the rings passed since the
 * last bounce, and m_eggImpact, the smash charges left. FixedUpdate reads both each step to switch
 * the egg between a solid collider and a trigger-mode child that smashes what it touches, and to
 * show the sprint effect. A bounce is a tween that ends in setStartSpeed, which resets the count
 * and restarts the fall, and GameOver freezes the body until ContinueGame lifts the egg, the
 * camera and a new safe piece.
 */
using UnityEngine;
using DG.Tweening;

public class EggMove : MonoBehaviour
{
    /// <summary>
    /// Downward launch velocity, applied at Start and again after every bounce and revive.
    /// </summary>
    [SerializeField]
    public float m_startSpeed = -10.0f;
    [SerializeField]
    public float m_hight = 2.8f;
    [SerializeField]
    public float m_bounceTime = 0.45f;
    [SerializeField]
    public float m_revivePosY = 11;
    /// <summary>
    /// While true, FixedUpdate may switch m_sprint on or off. It is cleared once the sprint shows
    /// in trigger mode or after a smash, and set again by setStartSpeed.
    /// </summary>
    [HideInInspector]
    public bool m_isClosePs = true;
    /// <summary>
    /// Fall speed floor. velocity.y is negative while falling, so -20 allows at most 20 units per
    /// second downward.
    /// </summary>
    public float m_maxSpeed = -20;
    private static EggMove _instance;
    private Rigidbody m_rigidbody;
    private Vector3 m_posBounce;
    [SerializeField]
    private GameObject m_tail;
    /// <summary>
    /// While above zero the egg is in trigger mode, and EggTrriger spends one charge per ring it
    /// smashes.
    /// </summary>
    public int m_eggImpact;
    public GameObject m_eggTrriger;
    public SphereCollider m_eggCollider;
    public GameObject m_sprint;
    public ParticleSystem m_bouncePS;
    public ParticleSystem m_crashPS;
    public ParticleSystem m_strengthPS;
    /// <summary>
    /// Rings passed or smashed since the last bounce. At 3 or more, the next solid hit on a sector
    /// or danger piece smashes that ring.
    /// </summary>
    [HideInInspector]
    public int m_breakForce;
    [HideInInspector]
    public float m_failedPos;
    /// <summary>
    /// Set on a danger hit together with m_failedCylinder, and read by ContinueGame.
    /// </summary>
    [HideInInspector]
    public float m_revivePos;
    [HideInInspector]
    public GameObject m_failedCylinder;
    public GameObject[] m_safePrefabs;
    [HideInInspector]
    public float m_eggSpeedY;


    public static EggMove Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EggMove();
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
        m_rigidbody = GetComponent<Rigidbody>();
        m_rigidbody.velocity = new Vector3(0, m_startSpeed, 0);
        m_rigidbody.isKinematic = false;
    }

    void FixedUpdate()
    {
        m_eggSpeedY = m_rigidbody.velocity.y;
        // The clamp replaces the whole velocity, so x and z speed are dropped when it applies,
        // e.g. a y speed of -23 becomes (0, -20, 0).
        if (m_eggSpeedY < m_maxSpeed)
        {
            m_rigidbody.velocity = new Vector3(0, m_maxSpeed, 0);
        }
        // In trigger mode the solid collider becomes a trigger and the EggTrriger child is
        // enabled. The sprint appears once the fall reaches -10.5, and m_isClosePs is cleared so
        // it is only switched on once.
        if (m_eggImpact > 0)
        {
            if (m_eggCollider.isTrigger == false)
            {
                m_eggCollider.isTrigger = true;
                m_eggTrriger.SetActive(true);

            }
            if (m_isClosePs == true)
            {
                if (m_eggSpeedY <= -10.5f)
                {
                    m_sprint.SetActive(true);
                    m_isClosePs = false;

                }
            }

        }
        else
        {
            // In solid mode the sprint shows exactly while the count is at least 3, marking that
            // the next hit will smash.
            if (m_eggCollider.isTrigger == true)
            {
                m_eggCollider.isTrigger = false;
                m_eggTrriger.SetActive(false);
            }
            if (m_isClosePs == true)
            {
                if (m_breakForce >= 3)
                {
                    m_sprint.SetActive(true);
                }
                else
                {
                    m_sprint.SetActive(false);
                }
            }


        }
        if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {

            if (GameControll.Instance.m_isVictory)
            {
                m_rigidbody.isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Returns at once in trigger mode, so EggTrriger alone handles hits while charges remain.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (m_eggImpact > 0)
        {
            return;
        }
        if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {


            // With a count of 3 or more, touching a safe or a danger piece smashes its ring for
            // +10. m_isClosePs is cleared so FixedUpdate stops driving the sprint until
            // setStartSpeed resets it.
            if (m_breakForce >= 3)
            {
                if (collision.collider.name == "sector" || collision.collider.name == "danger")
                {
                    SpecialEffectsPlay("crash", transform.position);
                    m_sprint.SetActive(false);
                    m_isClosePs = false;
                    AudioManger.Instance.OncePlay("clear", 1);
                    GameControll.Instance.m_score += 10;
                    GameControll.Instance.CreatFlutter("+10");
                    GameControll.Instance.m_curTarget++;
                    Bounce();
                    RemoveItems(collision.transform);
                }

            }
            else
            {

                if (collision.collider.name == "sector")
                {
                    SpecialEffectsPlay("bounce", transform.position);
                    AudioManger.Instance.OncePlay("bounce", 1);
                    Bounce();
                }
                else if (collision.collider.name == "danger")
                {
                    // A danger piece sits either under a snag or directly under its ring. Both
                    // paths record the ring's y and the ring's parent, which ContinueGame uses to
                    // place the safe piece.
                    Transform trans = collision.collider.transform.parent;
                    if (trans.name == "snag")
                    {
                        m_failedCylinder = trans.parent.parent.gameObject;
                        m_failedPos = trans.parent.transform.position.y;
                    }
                    else
                    {
                        m_failedCylinder = trans.parent.gameObject;
                        m_failedPos = trans.transform.position.y;
                    }

                    GameOver();
                }
            }

        }
        else if (GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
        {

            // Same as level mode, except the score goes to EndlessGameCtrl and no target counter
            // advances.
            if (m_breakForce >= 3)
            {
                if (collision.collider.name == "sector" || collision.collider.name == "danger")
                {
                    SpecialEffectsPlay("crash", transform.position);
                    m_sprint.SetActive(false);
                    m_isClosePs = false;
                    AudioManger.Instance.OncePlay("clear", 1);
                    EndlessGameCtrl.Instance.m_score += 10;
                    EndlessGameCtrl.Instance.CreatFlutter("+10");
                    Bounce();
                    RemoveItems(collision.transform);
                }

            }
            else
            {
                if (collision.collider.name == "sector")
                {
                    SpecialEffectsPlay("bounce", transform.position);
                    AudioManger.Instance.OncePlay("bounce", 1);
                    Bounce();
                }
                else if (collision.collider.name == "danger")
                {
                    Transform trans = collision.collider.transform.parent;
                    if (trans.name == "snag")
                    {
                        m_failedCylinder = trans.parent.parent.gameObject;
                        m_failedPos = trans.parent.transform.position.y;
                    }
                    else
                    {
                        m_failedCylinder = trans.parent.gameObject;
                        m_failedPos = trans.transform.position.y;
                    }
                    GameOver();
                    Debug.Log("兄弟，你已经凉了！" + transform.position.y);
                }
            }

        }
    }


    /// <summary>
    /// "bounce" moves one shared particle system to pos and replays it. "crash" spawns a copy 0.3
    /// below pos and destroys it after 0.5 s, so overlapping smashes each get their own. Any other
    /// name does nothing.
    /// </summary>
    public void SpecialEffectsPlay(string namePs, Vector3 pos)
    {
        if (namePs == "bounce")
        {
            m_bouncePS.transform.position = pos;
            m_bouncePS.Play();
        }
        else if (namePs == "crash")
        {
            GameObject crashObj = Instantiate(m_crashPS.gameObject, new Vector3(pos.x, pos.y - 0.3f, pos.z), Quaternion.identity);
            crashObj.GetComponent<ParticleSystem>().Play();
            Destroy(crashObj, 0.5f);
        }
    }

    /// <summary>
    /// Raises the egg by m_hight over m_bounceTime with an easing that slows near the top, e.g.
    /// from y 5 to 7.8 in 0.45 s with the defaults, then calls setStartSpeed. The scale squashes to
    /// 0.4 in 0.1 s and then recovers to 0.6 over 0.4 s.
    /// </summary>
    public void Bounce()
    {
        m_posBounce = transform.position;
        transform.DOMoveY(m_posBounce.y + m_hight, m_bounceTime).SetEase(Ease.OutCubic).OnComplete(setStartSpeed);
        transform.DOScaleY(0.4f, 0.1f).OnComplete(() =>
        {
            transform.DOScaleY(0.6f, 0.4f);
        });
    }

    /// <summary>
    /// Ends a bounce. The count returns to 0, so scoring restarts at +1, and the fall restarts at
    /// m_startSpeed.
    /// </summary>
    private void setStartSpeed() 
    { 
        m_isClosePs = true;
        m_breakForce = 0;

        m_rigidbody.velocity = new Vector3(0, m_startSpeed, 0);
    }

    /// <summary>
    /// Sets the shared game-over flag, freezes the body and hides the tail. It also asks
    /// UnityCallJava to vibrate and to check whether an ad is ready.
    /// </summary>
    private void GameOver()
    {
        UnityCallJava.Instance.ShockPhone();
        GameData.Instance.m_isGameOver = true;
        m_rigidbody.isKinematic = true;
        m_tail.SetActive(false);
        UnityCallJava.Instance.isAdReady("level_fail_mfzs");
    }

    /// <summary>
    /// Lifts the egg and the object named GameCamera by the same m_revivePosY so their offset is
    /// kept, then restarts the fall through setStartSpeed.
    /// </summary>
    public void ReviveGame()
    {
        m_rigidbody.isKinematic = false;
        transform.position = new Vector3(transform.position.x, transform.position.y + m_revivePosY, transform.position.z);
        m_tail.SetActive(true);
        setStartSpeed();

        Camera gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, gameCamera.transform.position.y + m_revivePosY, gameCamera.transform.position.z);
    }

    /// <summary>
    /// Needs an earlier danger hit to have set m_failedCylinder and m_failedPos, and m_safePrefabs
    /// must not be empty. The safe piece goes 4 above the failed ring, e.g. a ring at y 20 gives
    /// 24, while the egg rises 11 above its death point. The piece is parented to the failed ring's
    /// parent.
    /// </summary>
    public void ContinueGame() {
        GameData.Instance.m_isGameOver = false;
        ReviveGame();
        m_revivePos = m_failedPos + 4;

        int num = Random.Range(0, m_safePrefabs.Length);
        GameObject safeItem = Instantiate(m_safePrefabs[num], new Vector3(0, m_revivePos, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
        safeItem.transform.SetParent(m_failedCylinder.transform);
    }

    /// <summary>
    /// Breaks up a ring the same way as CliderListener's colored removal, but finds the ring from
    /// the hit piece: its parent, or the next parent up when the first is a snag. OnCollisionEnter
    /// and EggTrriger both call it.
    /// </summary>
    public void RemoveItems(Transform collider)
    {
        Color[] color = GameData.Instance.m_colorsDanger;
        Color myColor = color[Random.Range(0, GameData.Instance.m_colorsDanger.Length)];
        Transform transParent = collider.parent;
        if (transParent.name == "snag")
        {
            transParent = transParent.parent;
        }
        Vector3 originPos = transParent.GetChild(0).position;
        for (int i = 0; i < transParent.childCount; i++)
        {
            Transform childTrans = transParent.GetChild(i);
            if (childTrans.name == "danger" || childTrans.name == "sector" || childTrans.name == "snag" || childTrans.name == "star")
            {
                if (childTrans.name == "snag")
                {
                    for (int j = 0; j < childTrans.childCount; j++)
                    {
                        Transform snagTrans = childTrans.GetChild(j);
                        snagTrans.GetComponent<Renderer>().material.DOColor(myColor, 0.2f);
                        DeleteChild(snagTrans, originPos);
                    }
                    Destroy(childTrans.gameObject, 0.3f);
                }
                else
                {
                    childTrans.GetComponent<Renderer>().material.DOColor(myColor, 0.2f);
                    DeleteChild(childTrans, originPos);
                }
            }
            else
                Destroy(childTrans.gameObject);
        }

    }

    /// <summary>
    /// Works like CliderListener.DeleteChild: blasts the piece, then after 0.02 s moves it under
    /// GameCamera, disables its MeshCollider and destroys it 0.3 s later.
    /// </summary>
    private void DeleteChild(Transform child, Vector3 origin)
    {
        if (!child.GetComponent<Rigidbody>())
        {
            child.gameObject.AddComponent<Rigidbody>();
        }
        Rigidbody childRigidbody = child.GetComponent<Rigidbody>();
        childRigidbody.AddExplosionForce(GameData.Instance.m_bounceForce, new Vector3(origin.x, origin.y + GameData.Instance.m_breakPointY, origin.z), GameData.Instance.m_bounceRadius);

        Sequence deleteChild = DOTween.Sequence();
        deleteChild.AppendInterval(0.02f);
        deleteChild.OnComplete(() =>
        {
            if (child && GameObject.Find("GameCamera").transform)
            {
                child.SetParent(GameObject.Find("GameCamera").transform);

                child.gameObject.GetComponent<MeshCollider>().enabled = false;
                if (child.gameObject)
                {
                    Destroy(child.gameObject, 0.3f);
                }
            }
        });
    }
}
