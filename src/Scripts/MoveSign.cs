using UnityEngine;

public class MoveSign : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (GameData.Instance.m_gameMode == GameData.GameMode.LevelMode)
        {
            if (collider.name == "Egg")
            {
                GameObject item = null;
                if (transform.parent.tag == "Cylinder0")
                {
                    item = GameObject.FindGameObjectWithTag("Cylinder1");
                }
                else if (transform.parent.tag == "Cylinder1")
                {
                    item = GameObject.FindGameObjectWithTag("Cylinder0");
                }
                if (item)
                {
                    if (GameControll.Instance.m_itemCount == GameControll.Instance.m_targetCount)
                    {
                        return;
                    }
                    float item_y = item.transform.position.y;
                    item_y = item_y - GameControll.Instance.m_cylinderDistance * 2;
                    item.transform.position = new Vector3(0, item_y, 0);
                    float moveSign_y = GameControll.Instance.m_moveSign.transform.position.y;
                    GameObject moveSign = Instantiate(GameControll.Instance.m_moveSign, new Vector3(0, moveSign_y + item_y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    moveSign.transform.SetParent(item.transform);
                    GameControll.Instance.CreateItemsToCylinder(item.tag);
                    Destroy(this.gameObject);
                }

            }
        }
        else if (GameData.Instance.m_gameMode == GameData.GameMode.EndlessMode)
        {
            if (collider.name == "Egg")
            {
                GameObject item = null;
                if (transform.parent.tag == "Cylinder0")
                {
                    item = GameObject.FindGameObjectWithTag("Cylinder1");
                }
                else if (transform.parent.tag == "Cylinder1")
                {
                    item = GameObject.FindGameObjectWithTag("Cylinder0");
                }
                if (item)
                {
                    float item_y = item.transform.position.y;
                    item_y = item_y - EndlessGameCtrl.Instance.m_cylinderDistance * 2;
                    item.transform.position = new Vector3(0, item_y, 0);
                    float moveSign_y = EndlessGameCtrl.Instance.m_moveSign.transform.position.y;
                    GameObject moveSign = Instantiate(EndlessGameCtrl.Instance.m_moveSign, new Vector3(0, moveSign_y + item_y, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                    moveSign.transform.SetParent(item.transform);
                    EndlessGameCtrl.Instance.CreateItemsToCylinder(item.tag);
                    Destroy(this.gameObject);
                }

            }

        }
    }
}
