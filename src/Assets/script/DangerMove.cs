/*
 * Moves an obstacle back and forth between two local positions without end, pausing at each one,
 * using one looping tween sequence that is built once in Start.
 */
using DG.Tweening;
using UnityEngine;
//障碍
public class DangerMove : MonoBehaviour
{
    //障碍
    public GameObject m_snag;
    //停留点1
    public Vector3 m_pos1 = new Vector3(0, 0, 0);
    //停留点2
    public Vector3 m_pos2 = new Vector3(0, 0, 0);
    //两个停留点之间移动的时间
    public float m_moveTime = 2.0f;
    //到达停留点后的停留时间
    public float m_moveInterval = 1.0f;

    private void Start() {
        // The first leg runs from wherever m_snag was placed to m_pos2, then back to m_pos1;
        // SetLoops(-1) repeats the sequence forever.
        DOTween.Sequence()
        .Append(m_snag.transform.DOLocalMove(m_pos2, m_moveTime))
        .AppendInterval(m_moveInterval)
        .Append(m_snag.transform.DOLocalMove(m_pos1, m_moveTime))
        .AppendInterval(m_moveInterval)
        .SetLoops(-1);
    }

}
