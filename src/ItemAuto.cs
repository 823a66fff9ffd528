/*
 * Waits for an ItemManager to exist, then fills this object's container with one item. A coroutine
 * checks once per second until an ItemManager is found and sets canLoad. It then runs InitValues,
 * which picks the Coin50 name, adds a TresureBox to objects tagged "tresure_box", takes the child
 * tagged "Contains" as the container, and puts a hidden item clone in it. While isDone is true,
 * Update shows that item; while canLoad is also true, Update spins the container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemAuto : MonoBehaviour
{
    public string ItemName;
    public bool isDone = false;
    public bool canLoad = false;
    public GameObject contain;

    public GameObject GetItem()
    {
        // An empty container gives null; otherwise only the first child counts, even if there are
        // more.
        if (contain.transform.childCount <= 0)
        {
            return null;
        }
        return contain.transform.GetChild(0).gameObject;
    }

    void Start()
    {
        StopAllCoroutines();
        StartCoroutine(FindItemManager());
    }

    void Update()
    {
        // PutItem adds the item inactive, so it stays hidden until isDone becomes true.
        if (isDone && contain.transform.childCount > 0 && contain.transform.GetChild(0).gameObject.activeSelf == false)
        {
            contain.transform.GetChild(0).gameObject.SetActive(true);
        }

        if (canLoad == true && isDone == true)
        {
            RotationContains();
        }
    }

    void RotationContains()
    {
        // Turns about the Y axis at 50 degrees per second; the deltaTime factor keeps the speed
        // the same at any frame rate.
        contain.transform.Rotate(new Vector3(0, 1, 0) * 50 * Time.deltaTime);
    }

    private IEnumerator FindItemManager()
    {
        while (true)
        {
            // The wait comes before the first check, so setup starts one second after Start at the
            // earliest.
            yield return new WaitForSeconds(1f);
            if (FindObjectOfType<ItemManager>())
            {
                canLoad = true;
                break;
            }
        }
        InitValues();
        yield return null;
    }

    void InitValues()
    {
        ItemName = ItemManager.itemManager_Instance.Coin50;
        if (transform.tag == "tresure_box")
        {
            this.gameObject.AddComponent<TresureBox>();
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).tag == "Contains")
            {
                // The first child tagged "Contains" is used; if there is none, contain keeps
                // whatever it held before.
                contain = transform.GetChild(i).gameObject;
                break;
            }
        }
        PutItem();

    }

    void PutItem()
    {
        GameObject item = ItemManager.itemManager_Instance.GetItem(ItemName);
        item.SetActive(false);
        item.transform.SetParent(contain.transform);
        // Resets scale and position so the item sits at the container's origin at the container's
        // scale.
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
    }
}
