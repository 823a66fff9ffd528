/*
 * Keeps pre-made copies of a template GameObject and hands them out again instead of creating new
 * ones. DataPooling is a lazily found or created singleton holding one queue of ObjectInstance per
 * template, keyed by the template's instance ID. CreateObj fills a queue once; ReUseObj takes the
 * front entry, puts it straight back at the end and reactivates it at the given position.
 * ObjectInstance wraps one copy, deactivates it on creation and caches its PoolingInterface
 * component if it has one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataPooling : MonoBehaviour
{
    static DataPooling _dInstance;

    /// <summary>
    /// Keyed by GetInstanceID of the template given to CreateObj, so ReUseObj must be passed that
    /// same object.
    /// </summary>
    Dictionary<int, Queue<ObjectInstance>> dataPooling = new Dictionary<int, Queue<ObjectInstance>>();

    public static  DataPooling dInstance
    {
        get
        {
            // Uses an instance already in the scene if there is one; otherwise it creates an
            // object named DPooling to host one.
            if (_dInstance == null)
            {
                _dInstance = FindObjectOfType<DataPooling>();
                if(_dInstance == null)
                {
                    GameObject go = new GameObject("DPooling");
                    _dInstance = go.AddComponent<DataPooling>();
                }
            }
            return _dInstance;
        }
    }

    /// <summary>
    /// Fills the pool only the first time a template is seen; later calls with the same template
    /// are ignored, even with a different size. These copies go under a new parent named poolParent
    /// followed by the ID.
    /// </summary>
    public void CreateObj(GameObject preObj, int preSize)
    {
        int goID = preObj.GetInstanceID();
        if (!dataPooling.ContainsKey(goID))
        {
            dataPooling.Add(goID, new Queue<ObjectInstance>());

            GameObject parent = new GameObject("poolParent" + goID);

            for (int i = 0; i < preSize; i++)
            {
                GameObject obj = Instantiate(preObj);

                obj.transform.SetParent( parent.transform);

                ObjectInstance newObj = new ObjectInstance(obj);
                dataPooling[goID].Enqueue(newObj);
            }
        }
    }


    public void CreateObj(GameObject preObj, int preSize , GameObject _parent)
    {
        int goID = preObj.GetInstanceID();
        if (!dataPooling.ContainsKey(goID))
        {
            dataPooling.Add(goID, new Queue<ObjectInstance>());

            for (int i = 0; i < preSize; i++)
            {
                GameObject obj = Instantiate(preObj);

                obj.transform.SetParent(_parent.transform);

                ObjectInstance newObj = new ObjectInstance(obj);
                dataPooling[goID].Enqueue(newObj);
            }
        }
    }
    
    public void ReUseObj(GameObject preObj, Vector3 position, Quaternion rotation)
    {
        int goID = preObj.GetInstanceID();

        if (dataPooling.ContainsKey(goID))
        {
            // Dequeue followed by Enqueue rotates the queue, so copies are handed out in turn.
            // With 1000 copies, the 1001st request reuses the first, whether or not it is still
            // active. An unknown template does nothing, and an empty pool makes Dequeue throw
            // InvalidOperationException.
            ObjectInstance getObj = dataPooling[goID].Dequeue();
            dataPooling[goID].Enqueue(getObj);

            getObj.ReUse(position, rotation);
        }
    }


    /// <summary>
    /// Same rotation as the overload above, but only copies carrying a PoolingInterface are
    /// activated and given the direction name.
    /// </summary>
    public void ReUseObj(GameObject preObj, Vector3 position, Quaternion rotation , string _dirName)
    {
        int goID = preObj.GetInstanceID();

        if (dataPooling.ContainsKey(goID))
        {
            ObjectInstance getObj = dataPooling[goID].Dequeue();
            dataPooling[goID].Enqueue(getObj);

            getObj.ReUse(position, rotation , _dirName);
        }
    }
}



public class ObjectInstance
{
    GameObject gameobject;
    Transform transform;

    bool hasPoolingScript;
    PoolingInterface poolingScript;


    public ObjectInstance(GameObject prefab)
    {
        gameobject = prefab;
        transform = gameobject.transform;
        // Copies stay inactive until ReUse places them.
        gameobject.SetActive(false);

        // The component, when present, is cached so ReUse does not look it up again.
        if (gameobject.GetComponent<PoolingInterface>())
        {
            hasPoolingScript = true;
            poolingScript = gameobject.GetComponent<PoolingInterface>();
        }
        else
        {
            hasPoolingScript = false;
        }

    }

    public void ReUse(Vector3 _position, Quaternion _rotation)
    {
        if (hasPoolingScript)
        {
            transform.position = _position;
            transform.rotation = _rotation;

            gameobject.SetActive(true);
        }
        else
        {
            transform.position = _position;
            transform.rotation = _rotation;
            gameobject.SetActive(true);
        }
    }

    public void ReUse(Vector3 _position, Quaternion _rotation, string dirParentStr)
    {
        if (hasPoolingScript)
        {
            transform.position = _position;
            transform.rotation = _rotation;

            gameobject.SetActive(true);
            poolingScript.PoolingGoFireBack(dirParentStr);
        }
    }
}
