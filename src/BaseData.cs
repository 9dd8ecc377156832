using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Saved data: each subclass lists its values in dataStream, which loads them from PlayerPrefs or
/// saves them there, under the entry's name.
/// </summary>
[Serializable]
public abstract class BaseData
{
    /// <summary>
    /// The entry name; keys are stored as "name.key".
    /// </summary>
    [NonSerialized]
    public string dataName;
    [NonSerialized]
    public Data owner;
    [NonSerialized]
    protected bool loading;

    protected abstract void dataStream();

    public void load()
    {
        loading = true;
        dataStream();
        loading = false;
    }

    public void save()
    {
        if (dataName == null)
        {
            return;
        }
        loading = false;
        dataStream();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves at once, or when the owner's saving is allowed again.
    /// </summary>
    public void change()
    {
        if (owner == null || owner.canChangeSaving)
        {
            save();
        }
        else
        {
            owner.changed(this);
        }
    }

    /// <summary>
    /// Puts every stored value back to its default, and saves.
    /// </summary>
    public virtual void reset()
    {
        var fresh = Activator.CreateInstance(GetType(), true);
        foreach (var f in fields())
        {
            f.SetValue(this, f.GetValue(fresh));
        }
        change();
    }

    public void Reset()
    {
        reset();
    }

    protected FieldInfo[] fields()
    {
        return GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsNotSerialized && f.DeclaringType != typeof(BaseData)).ToArray();
    }

    string key(string k)
    {
        return dataName + "." + k;
    }

    /// <summary>
    /// sync marks values that follow the account rather than the device; both are kept alike here.
    /// </summary>
    protected void dataBool(ref bool value, string k, bool sync = true)
    {
        if (!loading)
        {
            PlayerPrefs.SetInt(key(k), value ? 1 : 0);
        }
        else if (PlayerPrefs.HasKey(key(k)))
        {
            value = PlayerPrefs.GetInt(key(k)) != 0;
        }
    }

    protected void dataInt(ref int value, string k, bool sync = true)
    {
        if (!loading)
        {
            PlayerPrefs.SetInt(key(k), value);
        }
        else if (PlayerPrefs.HasKey(key(k)))
        {
            value = PlayerPrefs.GetInt(key(k));
        }
    }

    protected void dataFloat(ref float value, string k, bool sync = true)
    {
        if (!loading)
        {
            PlayerPrefs.SetFloat(key(k), value);
        }
        else if (PlayerPrefs.HasKey(key(k)))
        {
            value = PlayerPrefs.GetFloat(key(k));
        }
    }

    protected void dataString(ref string value, string k, bool sync = true)
    {
        if (!loading)
        {
            PlayerPrefs.SetString(key(k), value);
        }
        else if (PlayerPrefs.HasKey(key(k)))
        {
            value = PlayerPrefs.GetString(key(k));
        }
    }

    protected void dataDateTime(ref DateTime value, string k, bool sync = true)
    {
        string s = value.ToBinary().ToString(CultureInfo.InvariantCulture);
        dataString(ref s, k, sync);
        value = DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture));
    }

    protected void dataIntArray(ref int[] value, string k, bool sync = true)
    {
        string s = string.Join(",", value.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        dataString(ref s, k, sync);
        value = s.Length == 0 ? new int[0] : s.Split(',').Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    }

    protected void dataFloatArray(ref float[] value, string k, bool sync = true)
    {
        string s = string.Join(",", value.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        dataString(ref s, k, sync);
        value = s.Length == 0 ? new float[0] : s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// A list of names, one a line.
    /// </summary>
    protected void dataStringList(ref List<string> value, string k, bool sync = true)
    {
        string s = string.Join("\n", value);
        dataString(ref s, k, sync);
        value = s.Length == 0 ? new List<string>() : s.Split('\n').ToList();
    }

    /// <summary>
    /// Counts by name: the names under k, the counts under k + "Counts".
    /// </summary>
    protected void dataIntDictionary(ref Dictionary<string, int> value, string k, bool sync = true)
    {
        var names = value.Keys.ToList();
        int[] counts = value.Values.ToArray();
        dataStringList(ref names, k, sync);
        dataIntArray(ref counts, k + "Counts", sync);
        value = new Dictionary<string, int>();
        for (int i = 0; i < names.Count && i < counts.Length; i++)
        {
            value[names[i]] = counts[i];
        }
    }

    MemberInfo member(string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        return (MemberInfo)GetType().GetProperty(name, flags) ?? GetType().GetField(name, flags);
    }

    /// <summary>
    /// Reads a property or field by name, converted to T.
    /// </summary>
    public T GetValue<T>(string name)
    {
        var m = member(name);
        object v = m is PropertyInfo ? ((PropertyInfo)m).GetValue(this) : ((FieldInfo)m).GetValue(this);
        if (typeof(T) == typeof(string))
        {
            // Lower case for bools, as SetValue reads them.
            return (T)(object)(v is bool ? v.ToString().ToLowerInvariant() : Convert.ToString(v, CultureInfo.InvariantCulture));
        }
        return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes a property or field by name from its text, and saves.
    /// </summary>
    public void SetValue(string name, string value)
    {
        var m = member(name);
        var p = m as PropertyInfo;
        var f = m as FieldInfo;
        var type = p != null ? p.PropertyType : f.FieldType;
        object v = type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        if (p != null)
        {
            p.SetValue(this, v);
        }
        else
        {
            f.SetValue(this, v);
        }
        change();
    }
}
