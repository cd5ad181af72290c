/*
 * Scores and clears a ring when the object named "Egg" passes through this trigger, in either
 * level or endless mode. The points depend on EggMove.m_breakForce, the count of rings passed
 * since the egg's last bounce. This listener raises that count after each pass, and EggMove resets
 * it when a bounce ends. A trigger tagged "victory" ends the level instead of clearing. Every
 * other trigger scatters the sibling pieces under its parent with physics, and once the count has
 * reached 3 it recolors them first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CliderListener : MonoBehaviour
{

    private void OnTriggerEnter(Collider collider)
    {
        // Level mode adds to GameControll and advances m_curTarget. Endless mode below adds to
        // EndlessGameCtrl and never checks for a victory trigger.
        if(GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {
            if (collider.name == "Egg")
            {
                // Points are the count plus one, capped at 4: the first ring after a bounce gives
                // +1, and the fourth and every later ring give +4.
                if (EggMove.Instance.m_breakForce == 0)
                {
                    GameControll.Instance.m_score += 1;
                    GameControll.Instance.CreatFlutter("+1");
                }
                else if (EggMove.Instance.m_breakForce == 1)
                {
                    GameControll.Instance.m_score += 2;
                    GameControll.Instance.CreatFlutter("+2");
                }
                else if (EggMove.Instance.m_breakForce == 2)
                {
                    GameControll.Instance.m_score += 3;
                    GameControll.Instance.CreatFlutter("+3");
                }
                else if (EggMove.Instance.m_breakForce >= 3)
                {
                    GameControll.Instance.m_score += 4;
                    GameControll.Instance.CreatFlutter("+4");
                }
                // The points for this pass have already been added when Victory runs, so the last
                // ring still counts.
                if (transform.tag == "victory")
                {
                    UnityCallJava.Instance.ShockPhone();
                    AudioManger.Instance.OncePlay("win", 1f);
                    GameControll.Instance.Victory();
                }
                else
                {
                    // The count is tested before the increment below, so recoloring starts on the
                    // fourth ring in a row, when the count is 3.
                    if (EggMove.Instance.m_breakForce >= 3)
                    {
                        RemoveItemsWithColor();
                    }
                    else
                    {
                        RemoveItems();
                    }
                    EggMove.Instance.m_breakForce++;
                    GameControll.Instance.m_curTarget++;
                    AudioManger.Instance.OncePlay("pass", 1f);
                }
            }
        }
        else if(GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
        {
            if (collider.name == "Egg")
            {
                if (EggMove.Instance.m_breakForce == 0)
                {
                    EndlessGameCtrl.Instance.m_score += 1;
                    EndlessGameCtrl.Instance.CreatFlutter("+1");
                }
                else if (EggMove.Instance.m_breakForce == 1)
                {
                    EndlessGameCtrl.Instance.m_score += 2;
                    EndlessGameCtrl.Instance.CreatFlutter("+2");
                }
                else if (EggMove.Instance.m_breakForce == 2)
                {
                    EndlessGameCtrl.Instance.m_score += 3;
                    EndlessGameCtrl.Instance.CreatFlutter("+3");
                }
                else if (EggMove.Instance.m_breakForce >= 3)
                {
                    EndlessGameCtrl.Instance.m_score += 4;
                    EndlessGameCtrl.Instance.CreatFlutter("+4");
                }
                if (EggMove.Instance.m_breakForce >= 3)
                {
                    RemoveItemsWithColor();
                }
                else
                {
                    RemoveItems();
                }
                EggMove.Instance.m_breakForce++;
                AudioManger.Instance.OncePlay("pass", 1f);
            }
        }
    }

    /// <summary>
    /// Loops over every child of this trigger's parent, and that includes the trigger's own object.
    /// Children not named danger, sector, snag or star are destroyed at once, so this trigger
    /// cannot fire twice for the same ring. Unity's Destroy only takes effect at frame end, so
    /// childCount and the indices stay stable during the loop. The first child's position is the
    /// blast origin.
    /// </summary>
    private void RemoveItems()
    {
        Transform transParent = transform.parent;
        Vector3 originPos = transParent.GetChild(0).position;
        for (int i = 0; i < transParent.childCount; i++)
        {
            Transform childTrans = transParent.GetChild(i);
            if (childTrans.name == "danger" || childTrans.name == "sector" || childTrans.name == "snag" || childTrans.name == "star")
            {
                // A snag is a container. Its children are blasted one by one, and the container is
                // destroyed 0.3 s later, after they have been moved out under the camera.
                if (childTrans.name == "snag")
                {
                    for(int j = 0; j < childTrans.childCount; j++)
                    {
                        Transform snagTrans = childTrans.GetChild(j);
                        DeleteChild(snagTrans, originPos);
                    }
                    Destroy(childTrans.gameObject, 0.3f);
                }
                else
                DeleteChild(childTrans, originPos);
            }
            else
                Destroy(childTrans.gameObject);
        }
    }

    private void RemoveItemsWithColor()
    {
        // One color is drawn per ring, so every piece fades to the same color over 0.2 s.
        // m_colorsDanger must not be empty, or the index throws.
        Color[] color = GameData.Instance.m_colorsDanger;
        Color myColor = color[Random.Range(0, GameData.Instance.m_colorsDanger.Length)];
        Transform transParent = transform.parent;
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
    /// Adds a Rigidbody if the piece lacks one so AddExplosionForce can act on it. The blast is
    /// centered m_breakPointY above the origin and uses GameData's force and radius.
    /// </summary>
    private void DeleteChild(Transform child, Vector3 origin)
    {
        if(!child.GetComponent<Rigidbody>())
        {
            child.gameObject.AddComponent<Rigidbody>();
        }
        Rigidbody childRigidbody = child.GetComponent<Rigidbody>();
        childRigidbody.AddExplosionForce(GameData.Instance.m_bounceForce, new Vector3(origin.x, origin.y + GameData.Instance.m_breakPointY, origin.z), GameData.Instance.m_bounceRadius);

        // After 0.02 s the piece is moved under the object named GameCamera and its MeshCollider
        // is turned off so it stops colliding. It is then destroyed 0.3 s later. The child check
        // skips pieces destroyed during the wait, and each piece must carry a MeshCollider.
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
