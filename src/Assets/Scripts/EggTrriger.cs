/*
 * Smashes rings while the egg is in trigger mode. Each sector or danger piece this child touches
 * breaks its ring for +1, spends one EggMove.m_eggImpact charge and adds one to m_breakForce. When
 * the charges reach zero, EggMove.FixedUpdate disables this child again.
 */
using UnityEngine;
using DG.Tweening;

public class EggTrriger : MonoBehaviour
{
   
    private void OnTriggerEnter(Collider collider)
    {
       if(GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {
            if (collider.name == "sector" || collider.name == "danger")
            {
                EggMove.Instance.SpecialEffectsPlay("crash", transform.position);
                AudioManger.Instance.OncePlay("clear", 1);
                GameControll.Instance.m_score += 1;
                GameControll.Instance.CreatFlutter("+1");
                GameControll.Instance.m_curTarget++;
                EggMove.Instance.m_eggImpact -= 1;
                EggMove.Instance.m_breakForce += 1;
                EggMove.Instance.RemoveItems(collider.transform);
            }
        }else if(GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
        {
            // Endless mode scores into EndlessGameCtrl and leaves the target counter alone.
            if (collider.name == "sector" || collider.name == "danger")
            {
                EggMove.Instance.SpecialEffectsPlay("crash", transform.position);
                AudioManger.Instance.OncePlay("clear", 1);
                EndlessGameCtrl.Instance.m_score += 1;
                EndlessGameCtrl.Instance.CreatFlutter("+1");
                EggMove.Instance.m_eggImpact -= 1;
                EggMove.Instance.m_breakForce += 1;
                EggMove.Instance.RemoveItems(collider.transform);
            }
        }

    }
}
