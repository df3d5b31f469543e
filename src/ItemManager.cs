/*
 * Loads item records and combination rules from two CSV text assets into one persistent instance,
 * and tracks which items the player holds. Items are keyed by flag name, itemList keeps held flag
 * names in the order they were added, and combinations holds three-field rows that the menu
 * matches against two items. Initialize runs from Awake on the surviving instance only.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
    public Dictionary<string, MyItem> items;
    public List<string> itemList;
    public List<List<string>> combinations = new List<List<string>>();

   private void Awake ()
   {
       if (this == Instance)
       {
        Initialize();
           DontDestroyOnLoad(gameObject);
       }
       else
       {
           Destroy(gameObject);
       }
   }

    public void Initialize()
    {
        items = new Dictionary<string, MyItem>();
        itemList = new List<string>();
        combinations = new List<List<string>>();

        TextAsset csv = Resources.Load("CSV/items") as TextAsset;
        StringReader reader = new StringReader(csv.text);
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            // Fields are split on every comma, so a comma inside a name or description shifts the
            // later fields; each row needs at least five fields, and Add throws on a repeated flag
            // name.
            string[] values = line.Split(',');

            MyItem myItem = new MyItem();
            myItem.flagName = values[0];
            myItem.flagValue = int.Parse(values[1]);
            myItem.isSelf = bool.Parse(values[2]);
            myItem.name = values[3];
            myItem.description = values[4];

            items.Add(myItem.flagName, myItem);
        }

        csv = Resources.Load("CSV/combinations") as TextAsset;
        reader = new StringReader(csv.text);
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            string[] values = line.Split(',');
            List<string> list = new List<string>();
            list.Add(values[0]);
            list.Add(values[1]);
            list.Add(values[2]);
            combinations.Add(list);
        }
    }

    [ContextMenu("ResetFlags")]
    public void ResetFlags ()
    {
        // Only flag values are zeroed; itemList keeps its entries.
        foreach (string key in items.Keys)
        {
            items[key].flagValue = 0;
        }
    }

    public void SetValue (string itemName, int itemValue)
    {
        // A name is appended even if it is already listed, and the list changes before the lookup,
        // which throws for an unknown name.
        itemList.Add(itemName);
        items[itemName].flagValue = itemValue;
    }

    public void RemoveValue (string itemName, int itemValue)
    {
        itemList.Remove(itemName);
        items[itemName].flagValue = itemValue;
    }
}
