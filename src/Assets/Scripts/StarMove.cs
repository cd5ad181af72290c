/*
 * Spins a star about the down axis at m_angle degrees per second; if an object named "Egg" touches
 * it before game over, it boosts the egg, plays a sound and removes itself.
 */
using UnityEngine;

public class StarMove : MonoBehaviour
{
    public float m_angle=180;
     void Update()
    {
        transform.Rotate(Vector3.down, m_angle * Time.deltaTime);
    }

    void OnTriggerEnter(Collider collider)
    {
        if(collider.name=="Egg")
        {
            if (GameData.Instance.m_isGameOver) return;
            CollisionCallBack();
        }
    }
    private void CollisionCallBack()
    {
        EggMove.Instance.m_strengthPS.Play();
        EggMove.Instance.m_eggImpact += 10;
        // Adding 10 then capping at 10 leaves impact at 10 from any start of zero or more, such as
        // 3 → 13 → 10.
        if (EggMove.Instance.m_eggImpact >= 10)
            EggMove.Instance.m_eggImpact = 10;
        EggMove.Instance.Bounce();
        AudioManger.Instance.OncePlay("star", 1f);
        Destroy(gameObject);
    }
}
