/*
 * Connects Unity to the Android host activity. Start fetches the current activity from
 * UnityPlayer, and each outbound method calls the activity method of the same name with the same
 * arguments through JNI. When no activity was obtained, these methods do nothing or return a
 * default. Inbound, JavaAdCallBack and AndroidAdCheck take an "id#name" string. For the level-fail
 * reward ad, they route the result to the level or endless controller or revive layer, depending
 * on GameData's current mode. Awake keeps one instance alive across scene loads.
 */
using UnityEngine;

public class UnityCallJava : MonoBehaviour
{
    /// <summary>
    /// 判断是否存在的标志量
    /// </summary>
    private static bool isExist = false;
    private static UnityCallJava _instance = null;

    AndroidJavaClass m_unityPlayer;
    /// <summary>
    /// Stays null until Start runs. While it is null, every call below is skipped or returns its
    /// default.
    /// </summary>
    AndroidJavaObject m_curActivity;
    /// <summary>
    /// 单例对象
    /// </summary>
    public static UnityCallJava Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnityCallJava();
            }
            return _instance;
        }
    }

    //标识使用单例
    private void Awake()
    {
        //判断是否是第一次创建  

        if (!isExist)
        {
            DontDestroyOnLoad(gameObject);
            //标志变量重置.确保只有第一次满足该条件
            isExist = true;
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Calls that reach this object before its Start has run find m_curActivity null and are
        // skipped.
        m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        m_curActivity = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    //试从Android调用Unity方法
    void ShowSplash()
    {
        if (m_curActivity != null)
        {
            // Asks for the ad named "splash" through openAd, which also checks for a missing
            // activity.
            openAd("splash");//打开视频广告
            Debug.Log("调用了开屏广告!");
        }
    }

    /// <summary>
    /// Android回调函数,从Android调用(组合字符串传回信息)
    /// </summary>
    /// <param name="javaParams"></param>
    public void JavaAdCallBack(string javaParams)
    {
        // Expects "id#name"; for example, "1#level_fail_mfzs" gives id 1 and name level_fail_mfzs.
        // A non-numeric id makes int.Parse throw, and a string without '#' makes strArr[1] throw.
        string[] strArr = javaParams.Split('#');
        int id = int.Parse(strArr[0]);
        string nameAd = strArr[1];

        Debug.Log("Java回调函数  JavaAdCallBack:id=" + id + "  name=" + nameAd);

        // Only the level-fail reward ad is acted on, and other names are just logged. Here id 1
        // means the ad played to the end, and any other id means it did not.
        if (nameAd == "level_fail_mfzs")
        {
            if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
            {
                //游戏闯关复活
                if (id == 1)
                {
                    // The stored count is reloaded, incremented and saved before ReviveGame runs.
                    // A saved 2 becomes 3 both on the controller and in preferences. The same
                    // ReviveCount key is shared with the endless branch.
                    GameControll.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
                    GameControll.Instance.m_reviveCount++;
                    PlayerPrefs.SetInt("ReviveCount", GameControll.Instance.m_reviveCount);

                    GameControll.Instance.ReviveGame(diaNum: 0, isLooked: true);//不直接复活,先提示玩家复活二选项
                }
                else
                {
                    //广告未完整播放
                    GameControll.Instance.ReviveGame(diaNum: 0, isLooked: false);//通知玩家失败弹出选项
                }
            }
            else if (GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
            {
                //游戏无尽复活
                if (id == 1)
                {
                    // Same reload, increment and save sequence as the level branch, applied to the
                    // endless controller.
                    EndlessGameCtrl.Instance.m_reviveCount = PlayerPrefs.GetInt("ReviveCount", 0);
                    EndlessGameCtrl.Instance.m_reviveCount++;
                    PlayerPrefs.SetInt("ReviveCount", EndlessGameCtrl.Instance.m_reviveCount);

                    EndlessGameCtrl.Instance.ReviveGame(diaNum: 0, isLooked: true);//不直接复活,先提示玩家复活二选项
                }
                else
                {
                    //广告未完整播放
                    EndlessGameCtrl.Instance.ReviveGame(diaNum: 0, isLooked: false);//通知玩家失败弹出选项
                }
            }

        }



    }

    /// <summary>
    /// 闯关失败复活检查广告RIV回调
    /// </summary>
    /// <param name="javaParams"></param>
    public void AndroidAdCheck(string javaParams)
    {
        string[] strArr = javaParams.Split('#');
        // Same "id#name" format as JavaAdCallBack, but here id 1 means the ad is ready.
        int id = int.Parse(strArr[0]);
        string nameAd = strArr[1];

        if (nameAd == "level_fail_mfzs")
        {
            if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
            {
                if (id == 1)
                {
                    Debug.Log("Unity检查回调:广告准备好了");
                    // A ready ad leads to the revive layer's result check. Otherwise the layer's
                    // pass-button handler runs directly.
                    ReviveLayer.Instance.CheckReviveResult();//完整播放广告了开始复活
                }
                else//没准备好直接就结束,回到主页
                {
                    ReviveLayer.Instance.OnPassBtnClick();
                    Debug.Log("Unity检查回调:广告没准备好");
                }
            }
            else if(GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
            {
                if (id == 1)
                {
                    Debug.Log("Unity检查回调:广告准备好了");
                    EndlessReviveLayer.Instance.CheckReviveResult();//完整播放广告了开始复活
                }
                else//没准备好直接就结束,回到主页
                {
                    EndlessReviveLayer.Instance.OnPassBtnClick();
                    Debug.Log("Unity检查回调:广告没准备好");
                }
            }
        }

    }



    //Unity直接调用Android方法(Android回调函数参照Java代码)
    public void isAdReady(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("isAdReady", nameAd);
        }
    }
    public void openAd(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openAd", nameAd);
        }
    }
    public void closeAd(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("closeAd", nameAd);
        }
    }
    public void useCDKey(string dhm)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("useCDKey", dhm);
        }
    }
    public int getGiftCtrlFlagUse(int giftId)
    {
        if (m_curActivity != null)
        {
            // Returns 0 when there is no activity, so callers cannot tell that case apart from a
            // Java result of 0.
            return m_curActivity.Call<int>("getGiftCtrlFlagUse", giftId);
        }
        else
        {
            return 0;
        }
    }
    //退出游戏
    public void openExitGame()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openExitGame");
        }
    }
    //是否支持退出
    public bool isSupportExit()
    {
        if (m_curActivity != null)
        {
            // Without an activity, exit is reported as unsupported.
            return  m_curActivity.Call<bool>("isSupportExit");
        }
        return false;

    }

    //赠送码兑换
    public void openActivity()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openActivity");
        }
    }
    // 更新公告
    public void openActivityNotice()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openActivityNotice");
        }
    }
    //查看排行
    public void openRank()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openRank");
        }
    }
    //查看用户协议
    public void openUserAgreement()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openUserAgreement");
        }
    }
    //礼包兑换
    public void orderPay(int payId)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId);
        }
    }
    /// <summary>
    /// The three overloads pass one, two or three arguments to the Java method orderPay, and JNI
    /// picks the match by argument count and types.
    /// </summary>
    public void orderPay(int payId, string userData)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId, userData);
        }
    }
    public void orderPay(int payId, int price, string userData)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId, price, userData);
        }
    }
    public bool isMoreGameBtn()
    {
        if (m_curActivity != null)
        {
            return m_curActivity.Call<bool>("isMoreGameBtn");
        }
        return false;
    }
    public void openMoreGame()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openMoreGame");
        }
    }

    //自定义统计事件
    public void TJCustomEvent(string eventId)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("TJCustomEvent",eventId);
        }
    }
    public void TJCustomEvent(string eventId, string label)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("TJCustomEvent", eventId, label);
        }
    }
    //震动手机
    public void ShockPhone()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("ShockPhone");
        }
    }


    public void OnIconClicked(int id)
    {
        if (m_curActivity != null)
        {
             m_curActivity.Call("OnIconClicked",id);
        }
    }

    public string GetIconURL(int id)
    {
        // The placeholder text is returned when there is no activity. Otherwise whatever the Java
        // call returns replaces it.
        string iconURL = "the iconURL is null...";
        if (m_curActivity != null)
        {
            iconURL = m_curActivity.Call<string>("GetIconURL", id);
           
        }
        return iconURL;
    }
    public int GetIconCount()
    {
        int iconCount = 0;
        if (m_curActivity != null)
        {
            // Stays 0 without an activity, so a loop over icon indices runs no times.
            iconCount = m_curActivity.Call<int>("GetIconCount");
        }
        return iconCount;
    }


}
