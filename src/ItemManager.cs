/*
 * Keeps a lazily found shared ItemManager. It turns coin names into point values and clones item
 * prefabs chosen by name.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    [SerializeField] public GameObject[] items;

    [SerializeField] public string Name_Gun_TypeA = "Gun_TypeA";

    public string Coin10 = "Coin10";
    public string Coin20 = "Coin20";
    public string Coin50 = "Coin50";

    static ItemManager itemManager_instance;

    public static ItemManager itemManager_Instance
    {
        get
        {
            // The result is cached once found; while no ItemManager exists, this returns null and
            // searches again on the next access.
            if (itemManager_instance == null)
            {
                itemManager_instance = GameObject.FindObjectOfType<ItemManager>();
            }
            return itemManager_instance;
        }
    }


    public int GetItemValue(string _itemName)
    {
        int value = 0;

        // Compares against the instance fields, so renamed coins keep their values; "Coin20" gives
        // 20, and any unknown name gives 0.
        if (_itemName == Coin10)
        {
            value = 10;
        }
        else if (_itemName == Coin20)
        {
            value = 20;
        }
        else if (_itemName == Coin50)
        {
            value = 50;
        }

        return value;
    }

    public GameObject GetItem(string _itemName)
    {
        GameObject item = null;
        for (int i = 0; i < items.Length; i++)
        {
            // The name must match exactly, and only the first matching prefab is cloned; with no
            // match the method returns null.
            if (items[i].name == _itemName)
            {
                item = Instantiate(items[i]);
                break;
            }
        }
        return item;
    }

}
