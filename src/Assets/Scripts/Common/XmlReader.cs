using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// XML数据解析
/// </summary>
public class XmlReader : MonoBehaviour
{



    /// <summary>
    /// 读取道具数据
    /// </summary>
    /// <returns></returns> 
    public static List<ItemData> ReadItemData(string path)
    {
        // Reads item rows from an XML text asset. The result follows the order of the rows in the
        // file, and the level attribute is not used to sort.
        List<ItemData> itemDataList = new List<ItemData>();
        // The path is relative to a Resources folder and has no extension. If nothing is found, or
        // the asset is not a TextAsset, tempText is null and the next access throws.
        TextAsset tempText = Resources.Load(path) as TextAsset;

        Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
        parser.LoadXml(tempText.text);
        System.Security.SecurityElement element = parser.ToXml();

        // Only direct children of the root with tag "table" become rows. Other tags are skipped
        // and deeper elements are not visited.
        foreach (System.Security.SecurityElement row in element.Children)
        {
            if (row.Tag.Equals("table"))
            {
                ItemData itemData = new ItemData();

                // Every attribute is required. A missing one makes Attribute return null and
                // int.Parse throw, which aborts the whole load, not just that row.
                itemData.index = int.Parse(row.Attribute("level"));
                // Exactly 20 slots: attribute item1 goes to items[0], and so on up to item20 in
                // items[19].
                itemData.items = new int[20];
                itemData.items[0] = int.Parse(row.Attribute("item1"));
                itemData.items[1] = int.Parse(row.Attribute("item2"));
                itemData.items[2] = int.Parse(row.Attribute("item3"));
                itemData.items[3] = int.Parse(row.Attribute("item4"));
                itemData.items[4] = int.Parse(row.Attribute("item5"));
                itemData.items[5] = int.Parse(row.Attribute("item6"));
                itemData.items[6] = int.Parse(row.Attribute("item7"));
                itemData.items[7] = int.Parse(row.Attribute("item8"));
                itemData.items[8] = int.Parse(row.Attribute("item9"));
                itemData.items[9] = int.Parse(row.Attribute("item10"));
                itemData.items[10] = int.Parse(row.Attribute("item11"));
                itemData.items[11] = int.Parse(row.Attribute("item12"));
                itemData.items[12] = int.Parse(row.Attribute("item13"));
                itemData.items[13] = int.Parse(row.Attribute("item14"));
                itemData.items[14] = int.Parse(row.Attribute("item15"));
                itemData.items[15] = int.Parse(row.Attribute("item16"));
                itemData.items[16] = int.Parse(row.Attribute("item17"));
                itemData.items[17] = int.Parse(row.Attribute("item18"));
                itemData.items[18] = int.Parse(row.Attribute("item19"));
                itemData.items[19] = int.Parse(row.Attribute("item20"));

                itemDataList.Add(itemData);

            }
        }

        Debug.Log("XmlReader:ReadItemData is reading...");

        return itemDataList;
    }



    /// <summary>
    /// 读取关卡数据
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static List<LevelData> ReadLevelData(string path)
    {
        // Same loading and row rules as ReadItemData: the root's "table" children in file order,
        // with every attribute required.
        List<LevelData> levelDataList = new List<LevelData>();
        TextAsset tempText = Resources.Load(path) as TextAsset;

        Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
        parser.LoadXml(tempText.text);
        System.Security.SecurityElement element = parser.ToXml();

        foreach (System.Security.SecurityElement row in element.Children)
        {
            if (row.Tag.Equals("table"))
            {
                LevelData levelData = new LevelData();

                levelData.level = int.Parse(row.Attribute("level"));
                levelData.targetCount = int.Parse(row.Attribute("targetCount"));
                levelData.itemColorId = int.Parse(row.Attribute("itemColorId"));
                levelData.clearColorID = int.Parse(row.Attribute("clearColorID"));
                levelData.cylinderColorID = int.Parse(row.Attribute("cylinderColorID"));
                levelData.sum = int.Parse(row.Attribute("sum"));

                // weight1 through weight20 fill weights[0] through weights[19]. The length is
                // always 20.
                levelData.weights = new int[20];
                levelData.weights[0] = int.Parse(row.Attribute("weight1"));
                levelData.weights[1] = int.Parse(row.Attribute("weight2"));
                levelData.weights[2] = int.Parse(row.Attribute("weight3"));
                levelData.weights[3] = int.Parse(row.Attribute("weight4"));
                levelData.weights[4] = int.Parse(row.Attribute("weight5"));
                levelData.weights[5] = int.Parse(row.Attribute("weight6"));
                levelData.weights[6] = int.Parse(row.Attribute("weight7"));
                levelData.weights[7] = int.Parse(row.Attribute("weight8"));
                levelData.weights[8] = int.Parse(row.Attribute("weight9"));
                levelData.weights[9] = int.Parse(row.Attribute("weight10"));
                levelData.weights[10] = int.Parse(row.Attribute("weight11"));
                levelData.weights[11] = int.Parse(row.Attribute("weight12"));
                levelData.weights[12] = int.Parse(row.Attribute("weight13"));
                levelData.weights[13] = int.Parse(row.Attribute("weight14"));
                levelData.weights[14] = int.Parse(row.Attribute("weight15"));
                levelData.weights[15] = int.Parse(row.Attribute("weight16"));
                levelData.weights[16] = int.Parse(row.Attribute("weight17"));
                levelData.weights[17] = int.Parse(row.Attribute("weight18"));
                levelData.weights[18] = int.Parse(row.Attribute("weight19"));
                levelData.weights[19] = int.Parse(row.Attribute("weight20"));


                levelDataList.Add(levelData);

            }
        }

        Debug.Log("XmlReader:ReadLevelDatais reading...");

        return levelDataList;
    }



    /// <summary>
    /// 读取无尽模式刷新数据
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static List<EndlessData> ReadEndlessData(string path)
    {
        // Same loading and row rules as the other readers. One row per "table" element, keyed by
        // its id attribute.
        List<EndlessData> endlessDataList = new List<EndlessData>();
        TextAsset tempText = Resources.Load(path) as TextAsset;

        Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
        parser.LoadXml(tempText.text);
        System.Security.SecurityElement element = parser.ToXml();

        foreach (System.Security.SecurityElement row in element.Children)
        {
            if (row.Tag.Equals("table"))
            {
                EndlessData endlessData = new EndlessData();

                endlessData.id = int.Parse(row.Attribute("id"));

                // Ten columns named by score values, read in ascending order. For example,
                // score250 goes to weights[4] and score3000 to weights[9].
                endlessData.weights = new int[10];


                endlessData.weights[0] = int.Parse(row.Attribute("score20"));
                endlessData.weights[1] = int.Parse(row.Attribute("score50"));
                endlessData.weights[2] = int.Parse(row.Attribute("score100"));
                endlessData.weights[3] = int.Parse(row.Attribute("score180"));
                endlessData.weights[4] = int.Parse(row.Attribute("score250"));
                endlessData.weights[5] = int.Parse(row.Attribute("score350"));
                endlessData.weights[6] = int.Parse(row.Attribute("score500"));
                endlessData.weights[7] = int.Parse(row.Attribute("score800"));
                endlessData.weights[8] = int.Parse(row.Attribute("score1500"));
                endlessData.weights[9] = int.Parse(row.Attribute("score3000"));


                endlessDataList.Add(endlessData);

            }
        }

        Debug.Log("XmlReader:ReadEndlessData is reading...");

        return endlessDataList;
    }







    /// <summary>
    /// The arrays inside these structs are reference types. Copying a struct copies only the
    /// reference, so both copies share and modify the same array.
    /// </summary>
    public struct ItemData
    {
        public int index;
        public int[] items;
    }

    public struct LevelData
    {
        public int level;
        public int targetCount;
        public int itemColorId;
        public int clearColorID;
        public int cylinderColorID;
        public int sum;
        public int[] weights;
    }

    public struct EndlessData
    {
        public int id;
        public int[] weights;
    }








   
}
