/*
 * Rotates two obstacle containers about their local z axis, each swinging without end between its
 * own pair of angles. Each container has its own looping sequence, and both start in Start.
 * Because they share m_rotateTime and m_rotateInterval, the two stay in step.
 */
using UnityEngine;
using DG.Tweening;

//双线程障碍
public class SnagMoveDouble : MonoBehaviour
{
    //障碍容器1
    public GameObject m_snag1;
    //障碍容器2
    public GameObject m_snag2;
    //起始角度1
    public float m_angle11 = 138f;
    //结束角度1
    public float m_agnle12 = -36f;
    //起始角度2
    public float m_angle21 = 138f;
    //结束角度2
    public float m_agnle22 = -36f;
    //一次旋转时间
    public float m_rotateTime = 2.0f;
    //每次旋转之间的间隙
    public float m_rotateInterval = 1.0f;

    private void Start() {
        // Each sequence turns to the end angle, pauses, turns back to the start angle, and pauses
        // again before it loops.
        DOTween.Sequence()
        .Append(m_snag1.transform.DOLocalRotate(new Vector3(0, 0, m_agnle12), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .Append(m_snag1.transform.DOLocalRotate(new Vector3(0, 0, m_angle11), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .SetLoops(-1);

        DOTween.Sequence()
        .Append(m_snag2.transform.DOLocalRotate(new Vector3(0, 0, m_agnle22), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .Append(m_snag2.transform.DOLocalRotate(new Vector3(0, 0, m_angle21), m_rotateTime))
        .AppendInterval(m_rotateInterval)
        .SetLoops(-1);
    }
}
