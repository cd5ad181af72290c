/*
 * Swings one obstacle container about its local z axis without end: it turns to m_agnle2, pauses,
 * turns back to m_angle1 and pauses again, all in one looping sequence.
 */
using UnityEngine;
using DG.Tweening;

//单线程障碍
public class SnapMove : MonoBehaviour
{
    //障碍容器
    public GameObject m_snag;
    //起始角度
    public float m_angle1 = 138f;
    //结束角度
    public float m_agnle2 = -36f;
    //旋转时间
    public float m_rotateTime = 2.0f;
    //每次旋转之间的间隙
    public float m_rotateInterval = 1.0f;

    private void Start() {
        DOTween.Sequence()
        .Append(m_snag.transform.DOLocalRotate(new Vector3(0, 0, m_agnle2), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .Append(m_snag.transform.DOLocalRotate(new Vector3(0, 0, m_angle1), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .SetLoops(-1);
    }
}
