using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved data of the game: named entries, each holding a BaseData of the type it names, loaded
/// on first use.
/// </summary>
public class Data : MonoBehaviour
{
    [Serializable]
    public class Entry
    {
        public string name;
        /// <summary>
        /// The BaseData type, as the runtime names it (nested types with '+').
        /// </summary>
        public string type;

        [NonSerialized]
        protected BaseData instance;
        [NonSerialized]
        public Data owner;

        public bool loaded
        {
            get { return instance != null; }
        }

        public BaseData data
        {
            get
            {
                if (instance == null)
                {
                    instance = (BaseData)Activator.CreateInstance(typeof(Data).Assembly.GetType(type, true), true);
                    instance.dataName = name;
                    instance.owner = owner;
                    instance.load();
                }
                return instance;
            }
        }
    }

    public List<Entry> entries;

    protected bool saving;
    protected List<BaseData> pending = new List<BaseData>();

    /// <summary>
    /// While false, changes wait; they are saved when it is set again.
    /// </summary>
    public bool canChangeSaving
    {
        get { return saving; }
        set
        {
            saving = value;
            if (saving)
            {
                var p = pending.ToArray();
                pending.Clear();
                foreach (var d in p)
                {
                    d.save();
                }
            }
        }
    }

    public void changed(BaseData d)
    {
        if (!pending.Contains(d))
        {
            pending.Add(d);
        }
    }

    /// <summary>
    /// Everything loaded is saved when the game ends.
    /// </summary>
    protected void OnApplicationQuit()
    {
        foreach (var e in entries)
        {
            if (e.loaded)
            {
                e.data.save();
            }
        }
    }

    public Entry this[string name]
    {
        get
        {
            var e = entries.Find(x => x.name == name);
            e.owner = this;
            return e;
        }
    }

    public T dataOfType<T>() where T : BaseData
    {
        foreach (var e in entries)
        {
            if (typeof(T).IsAssignableFrom(typeof(Data).Assembly.GetType(e.type, true)))
            {
                e.owner = this;
                return (T)e.data;
            }
        }
        return null;
    }

    public static BaseData GetDataFromName(string name)
    {
        return SwapScene.GetData()[name].data;
    }
}
