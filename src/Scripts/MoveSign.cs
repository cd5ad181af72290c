/*
 * Trigger marker inside a container. When the object named Egg enters, the other container, found
 * by tag, moves down by twice the mode's cylinder distance, gets a new marker and is refilled, and
 * then this marker is destroyed, so the two containers keep alternating downward. Level mode goes
 * through GameControll and stops once all target items exist; endless mode goes through
 * EndlessGameCtrl with no such limit.
 */
using UnityEngine;

public class MoveSign : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {
            if (collider.name == "Egg")
            {
                GameObject cylinder = null;
                if (transform.parent.tag == "Cylinder0")
                {
                    cylinder = GameObject.FindGameObjectWithTag("Cylinder1");
                }
                else if (transform.parent.tag == "Cylinder1")
                {
                    cylinder = GameObject.FindGameObjectWithTag("Cylinder0");
                }
                if (cylinder)
                {
                    // Once every item has been spawned, it returns before moving anything, so this
                    // marker stays and the other container keeps its place.
                    if (GameControll.Instance.m_itemCount == GameControll.Instance.m_targetCount)
                    {
                        return;
                    }
                    float cylinder_y = cylinder.transform.position.y;
                    // For example, with distance 28, containers at 0 and 28: touching the marker
                    // in the one at 0 moves the other from 28 to -28.
                    cylinder_y = cylinder_y - GameControll.Instance.m_cylinderDistance * 2;
                    cylinder.transform.position = new Vector3(0, cylinder_y, 0);
                    float moveSign_y = GameControll.Instance.m_moveSign.transform.position.y;
                    // The prefab's own y is an offset added to the container's new height.
                    // Parenting makes the marker travel with the container.
                    GameObject moveSign = Instantiate(GameControll.Instance.m_moveSign, new Vector3(0, moveSign_y + cylinder_y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    moveSign.transform.SetParent(cylinder.transform);
                    // The refill comes after the move because item heights are taken from the
                    // container's current y.
                    GameControll.Instance.CreateItemsToCylinder(cylinder.tag);
                    Destroy(this.gameObject);
                }

            }
        }
        else if (GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
        {
            if (collider.name == "Egg")
            {
                GameObject cylinder = null;
                if (transform.parent.tag == "Cylinder0")
                {
                    cylinder = GameObject.FindGameObjectWithTag("Cylinder1");
                }
                else if (transform.parent.tag == "Cylinder1")
                {
                    cylinder = GameObject.FindGameObjectWithTag("Cylinder0");
                }
                if (cylinder)
                {
                    float cylinder_y = cylinder.transform.position.y;
                    cylinder_y = cylinder_y - EndlessGameCtrl.Instance.m_cylinderDistance * 2;
                    cylinder.transform.position = new Vector3(0, cylinder_y, 0);
                    float moveSign_y = EndlessGameCtrl.Instance.m_moveSign.transform.position.y;
                    GameObject moveSign = Instantiate(EndlessGameCtrl.Instance.m_moveSign, new Vector3(0, moveSign_y + cylinder_y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    moveSign.transform.SetParent(cylinder.transform);
                    EndlessGameCtrl.Instance.CreateItemsToCylinder(cylinder.tag);
                    Destroy(this.gameObject);
                }

            }

        }
    }
}
