/*
 * Keeps deactivated GameObjects in lists keyed by their name and hands them out again. When a list
 * is empty, it creates a new object from the Resources prefab of that name. One shared instance is
 * made on the first GetInstance call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    /// <summary>
    /// 对象池：按名字回收和取出对象，没有可用的就用Resources里的预设新建
    /// </summary>
    public class ObjectPool
    {
        private static ObjectPool instance;
        private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

        public static ObjectPool GetInstance()
        {
            if (instance == null)
            {
                instance = new ObjectPool();
            }
            return instance;
        }

        public GameObject GetObj(string name)
        {
            List<GameObject> objs = null;
            pool.TryGetValue(name, out objs);
            while (objs != null && objs.Count > 0)
            {
                GameObject obj = objs[0];
                objs.RemoveAt(0);
                //场景切换后被销毁的对象不再使用
                if (obj != null)
                {
                    obj.SetActive(true);
                    return obj;
                }
            }
            // Instantiate would add the (Clone) suffix, so renaming the clone to the prefab name
            // keeps RecycleObj filing it under the same key that GetObj looks up.
            GameObject newObj = Object.Instantiate(Resources.Load<GameObject>(name));
            newObj.name = name;
            return newObj;
        }

        public void RecycleObj(GameObject obj)
        {
            obj.SetActive(false);
            if (!pool.ContainsKey(obj.name))
            {
                pool[obj.name] = new List<GameObject>();
            }
            pool[obj.name].Add(obj);
        }
    }
}
