/*
 * Keeps stacks of inactive copies for each prefab name, so objects can be reused instead of
 * created each time. Add registers a pool under the prefab's name and fills it. Spawn pops a copy,
 * or instantiates one when the stack is empty. Despawn deactivates an object and pushes it back
 * under its current name. All three reach the pools through the static Instance, so the manager's
 * Awake must run first, and a name that was never added throws from the dictionary lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SelvilinPoolObject
{
    public string poolName;

    /// <summary>
    /// Holds inactive copies; the last one despawned is the next one spawned.
    /// </summary>
    public Stack<GameObject> pool;

    /// <summary>
    /// Number of copies that each Add call creates for this pool.
    /// </summary>
    public int limit = 1;
}

public class SelvilinPoolManager : MonoBehaviour
{
    public static SelvilinPoolManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void OnApplicationQuit()
    {
        _instance = null;
    }

    private void Awake()
    {
        // A second manager logs an error and leaves the first one as Instance; the second one's
        // PoolCollection stays null.
        if (_instance != null)
        {
            Debug.LogError("Multiple instances");
            return;
        }

        PoolCollection = new Dictionary<string, SelvilinPoolObject>();
        _instance = this;
    }

    public static void Add(GameObject obj, int limit = 1)
    {
        // Pools are keyed by the prefab's name, so two prefabs that share a name share a pool.
        if (!Instance.PoolCollection.ContainsKey(obj.name))
        {
            SelvilinPoolObject p = new SelvilinPoolObject();
            p.poolName = obj.name;
            p.pool = new Stack<GameObject>();
            p.limit = limit;
            Instance.PoolCollection.Add(obj.name, p);
        }

        // Uses the stored limit, so a later Add for an existing name ignores its own limit
        // argument and pushes that many more copies.
        for (int i = 0; i < Instance.PoolCollection[obj.name].limit; i++)
        {
            GameObject newObj = Instantiate(obj) as GameObject;

            newObj.name = "[Cache]" + obj.name;

            if (obj.name == "GamePieceTemplate")
                newObj.transform.parent = GameObjectHelper.Instance.PiecePanel;
            else if (obj.name == "DummyLine")
                newObj.transform.parent = GameObjectHelper.Instance.DummyLinePanel;

            newObj.SetActive(false);
            Instance.PoolCollection[obj.name].pool.Push(newObj);
        }
    }

    public static GameObject Spawn(GameObject obj, Vector3 pos, Quaternion rot)
    {
        GameObject result;

        //If have in pool, use it
        if (Instance.PoolCollection[obj.name].pool.Count > 0)
            result = Instance.PoolCollection[obj.name].pool.Pop();
        else
        {
            result = Instantiate(obj, pos, rot) as GameObject;
            if (result.name == "GamePieceTemplate(Clone)")
                result.transform.parent = GameObjectHelper.Instance.PiecePanel;
            else if (result.name == "DummyLine(Clone)")
                result.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
        }

        result.transform.position = pos;
        result.transform.rotation = rot;
        result.SetActive(true);

        return result;
    }

    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        // The object's name at call time must be a registered key, which is why callers rename
        // objects before despawning them; the "[Cache]" prefix is added only afterwards.
        Instance.PoolCollection[obj.name].pool.Push(obj);

        if (obj.name == "Checker")
            obj.transform.parent = GameObjectHelper.Instance.CacheCheckerPanel;
        else if (obj.name == "GamePieceTemplate")
            obj.transform.parent = GameObjectHelper.Instance.PiecePanel;
        else if (obj.name == "DummyLine")
            obj.transform.parent = GameObjectHelper.Instance.DummyLinePanel;

        obj.name = "[Cache]" + obj.name;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public Dictionary<string, SelvilinPoolObject> PoolCollection;

    private static SelvilinPoolManager _instance;
}
