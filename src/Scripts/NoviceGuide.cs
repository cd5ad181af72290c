/*
 * Loops the first child sideways forever as a swipe hint: half a second to local x 200, a 0.3 s
 * pause, then half a second to x -100.
 */
using UnityEngine;
using DG.Tweening;

public class NoviceGuide : MonoBehaviour
{
    private Transform m_finger;

    void Start()
    {
        m_finger = transform.GetChild(0);
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(m_finger.DOLocalMoveX(200, .5f)).AppendInterval(0.3f).Append(m_finger.DOLocalMoveX(-100, .5f)).SetLoops(-1);
    }
}
