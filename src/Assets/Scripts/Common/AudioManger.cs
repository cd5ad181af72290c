/*
 * Keeps one audio object alive across scene loads and plays named clips through three AudioSource
 * fields: a main one, an assist one that takes one-shot clips while the main one is busy, and a
 * BGM one. On enable, clips from the inspector array are indexed by asset name, and each play
 * method rebuilds that index first if it is still null. Play, Pause, Stop and SetAudioMute act
 * only on the BGM source, and mute is read from the AudioVolume player preference.
 */
using System.Collections.Generic;
using UnityEngine;

//强制依赖组件(如果添加脚本之前游戏物体上没有该组件,添加脚本之后将会自动添加该组件)
[RequireComponent(typeof(AudioSource))] 
/// <summary>
/// 音频管理者
/// </summary>
public class AudioManger : MonoBehaviour 
{


    /// <summary>
    /// 判断是否存在的标志量
    /// </summary>
    private static bool isExist = false;

    private static AudioManger _instance = null;

    /// <summary>
    /// 播放器
    /// </summary>
    [SerializeField] AudioSource m_audioSource = null;
    [SerializeField] AudioSource m_audioSourceAssist = null;
    [SerializeField] AudioSource m_audioSourceBGM = null;


    /// <summary>
    /// 背景音频剪辑数组
    /// </summary>
    [SerializeField] public AudioClip[] m_audioClips = null;

    /// <summary>
    /// Maps clip name to clip. InitAudioPlayerList builds it from m_audioClips, and the play
    /// methods look clips up in it.
    /// </summary>
    private Dictionary<string,AudioClip> m_audioClipsDic;



    /// <summary>
    /// 单例对象
    /// </summary>
    public static AudioManger Instance
	{ 
		get 
		{
			if(_instance == null)
			{
                _instance = new AudioManger();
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
            // Only the first instance is kept across scene loads. isExist stays true from then on,
            // so copies placed in later scenes take the else branch and destroy themselves.
            DontDestroyOnLoad(this.gameObject);

            //标志变量重置.确保只有第一次满足该条件
            isExist = true;
            _instance = this;

        }
        else
        {
            Destroy(this.gameObject);
        }

    }

    private void OnEnable()
    {
        // Rebuilds the name index each time the object is enabled.
        InitAudioPlayerList();
    }


    //初始化音频播放列表
    private void InitAudioPlayerList()
    {
        m_audioClipsDic = new Dictionary<string, AudioClip>();

        m_audioClipsDic.Clear();

        if(m_audioClips.Length>0)
        {
            for (int i = 0; i < m_audioClips.Length; i++)
            {
                // Keys are clip asset names, and callers must pass exactly these as clipName. Two
                // clips with the same name make Dictionary.Add throw an ArgumentException.
                m_audioClipsDic.Add(m_audioClips[i].name, m_audioClips[i]);
            }

        }

    }


    /// <summary>
    /// 播放一次
    /// </summary>
    public void OncePlay(string clipName,float volume=1)
    {
        // Handles calls that arrive before OnEnable has built the index.
        if (m_audioClipsDic==null)
        {
            InitAudioPlayerList();
        }

        if (m_audioClipsDic.ContainsKey(clipName))
        {
            if (m_audioSource)
            {
                // A busy main source keeps playing, and the new clip goes to the assist source, so
                // two one-shot clips can overlap. A third call while both are playing restarts the
                // assist source with the newest clip.
                if(m_audioSource.isPlaying)
                {
                    m_audioSourceAssist.clip = m_audioClipsDic[clipName];
                    m_audioSourceAssist.volume = volume;
                    m_audioSourceAssist.loop = false;
                    m_audioSourceAssist.Play();
                }
                else
                {
                    m_audioSource.clip = m_audioClipsDic[clipName];
                    m_audioSource.volume = volume;
                    m_audioSource.loop = false;
                    m_audioSource.Play();
                }

            }
            else
            {
                Debug.Log("找不到播放器！:");
            }


        }
        else
        {
            Debug.Log("当前播放列表中不存在要播放的音频文件！！！");
        }
     
    }


    /// <summary>
    /// 循环播放
    /// </summary>
    public void LoopPlay(string clipName, float volume = 1)
    {
        if (m_audioClipsDic == null)
        {
            InitAudioPlayerList();
        }
         
        if (m_audioClipsDic.ContainsKey(clipName))
        {
            if(m_audioSource)
            {
                // Looping takes over the main source, so later OncePlay calls find it playing and
                // are routed to the assist source.
                m_audioSource.clip = m_audioClipsDic[clipName];
                m_audioSource.volume = volume;
                m_audioSource.loop = true;
                m_audioSource.Play();
            }

        }
        else
        {
            Debug.Log("当前播放列表中不存在要播放的音频文件！！！");
        }

    }


    /// <summary>
    /// 背景音乐循环
    /// </summary>
    public void LoopPlayBGM(string clipName, float volume = 1)
    {
        if (m_audioClipsDic == null)
        {
            InitAudioPlayerList();
        }

        if (m_audioClipsDic.ContainsKey(clipName))
        {
            if (m_audioSourceBGM)
            {
                // Background music has its own source, so Play, Pause and Stop below leave effects
                // untouched.
                m_audioSourceBGM.clip = m_audioClipsDic[clipName];
                m_audioSourceBGM.volume = volume;
                m_audioSourceBGM.loop = true;
                m_audioSourceBGM.Play();
            }

        }
        else
        {
            Debug.Log("当前播放列表中不存在要播放的音频文件！！！");
        }

    }



    //实现继续 播放
    public void Play()
    {
        if(m_audioSourceBGM)
        {
            m_audioSourceBGM.Play();  
        }
    }


    //实现继续 暂停
    public void Pause()
    {
        if (m_audioSourceBGM)
        {
            m_audioSourceBGM.Pause();
        }

    }

    //实现继续 停止
    public void Stop()
    {

        if (m_audioSourceBGM)
        {
            m_audioSourceBGM.Stop();
        }

    }




    public void SetAudioMute()
    {
        // A stored 0 mutes. Any other value unmutes, including the default 1 when the key was
        // never saved.
        int audioFlag = PlayerPrefs.GetInt("AudioVolume", 1);
        if (m_audioSourceBGM)
        {
            //判断音频是否为静音标识
            if (audioFlag == 0)
            {
                m_audioSourceBGM.mute = true;
                Debug.Log("播放器状态:静音");
            }
            else
            {
                m_audioSourceBGM.mute = false;
                Debug.Log("播放器状态:正常");
            }
        }



    }

}
