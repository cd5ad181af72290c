/*
 * Makes the camera follow the object named Egg at its starting offset, but only once the vertical
 * gap grows past that offset plus m_disY.
 */
using UnityEngine;
using DG.Tweening;


public class CameraMove : MonoBehaviour
{
    private Vector3 dir;
    private Transform target;

    private float m_offsetY;
    private float m_disValueY;

    /// <summary>
    /// SmoothDamp's current velocity, passed by ref so it carries over between FixedUpdate calls.
    /// </summary>
    public Vector3 v = new Vector3(0, 0, 0);
    [SerializeField]
    public float m_time = 0.3f;
    [SerializeField]
    public float m_disY = 2;
    void Start ()
    {
        target = GameObject.Find("Egg").GetComponent<Transform>();
        //目标与相机的偏移值
        dir = this.transform.position - target.transform.position;
        // Example: a camera 5 units above the egg with m_disY 2 starts following once the vertical
        // gap passes 7.
        m_offsetY = Mathf.Abs(dir.y) + m_disY;


    }
    void FixedUpdate()
    {
        m_disValueY = Mathf.Abs(this.transform.position.y - target.transform.position.y);
        if (m_disValueY > m_offsetY)
        {
            //相机在Y上偏移2个单位距离开始移动 
            transform.position = Vector3.SmoothDamp(transform.position, target.transform.position + dir, ref v, m_time);
        }

    }
}
