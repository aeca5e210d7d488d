/*
 * Makes a Dictionary that Unity can serialize by copying its entries into parallel key and
 * value-storage arrays before serialization and rebuilding the dictionary from them afterwards.
 * The base class holds this round trip and leaves two abstract hooks that decide how one value
 * sits in the storage array. One concrete subclass stores values directly; the other wraps each
 * value in a Storage<T> object, which lets values such as Color[] be stored as a field of a
 * serializable class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private TKey[] m_keys;

    [SerializeField]
    private TValueStorage[] m_values;

    public SerializableDictionaryBase()
    {
    }
    /// <summary>
    /// Uses the indexer rather than Add, so an entry already present is overwritten instead of
    /// throwing.
    /// </summary>
    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict) : base(dict.Count)
    {
        foreach (KeyValuePair<TKey, TValue> kvp in dict)
        {
            this[kvp.Key] = kvp.Value;
        }
    }

    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        this.Clear();
        foreach (KeyValuePair<TKey, TValue> kvp in dict)
        {
            this[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// Subclasses place and read the value at index i; the base class always passes arrays sized to
    /// the entry count.
    /// </summary>
    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);
    protected abstract TValue GetValue(TValueStorage[] storage, int i);

    public void OnAfterDeserialize()
    {
        // Rebuilds only when both arrays exist and match in length; otherwise the dictionary keeps
        // its current contents. A key repeated in m_keys keeps its last value.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            this.Clear();
            int n = m_keys.Length;
            for (int i = 0; i < n; ++i)
            {
                this[m_keys[i]] = GetValue(m_values, i);
            }

            // The arrays are dropped once copied, and OnBeforeSerialize builds them again from the
            // dictionary on the next save.
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize()
    {
        // Key i and storage slot i are filled in the same pass, so the two arrays stay paired by
        // index.
        int n = this.Count;
        m_keys = new TKey[n];
        m_values = new TValueStorage[n];
        int i = 0;
        foreach (KeyValuePair<TKey, TValue> kvp in this)
        {
            m_keys[i] = kvp.Key;
            SetValue(m_values, i, kvp.Value);
            ++i;
        }
    }
}



public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary() : base() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) { } 
    protected SerializableDictionary(SerializationInfo info, StreamingContext context): base(info, context) { }

    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

/// <summary>
/// A static class holding the Storage&lt;T&gt; wrapper; it can share its name with the generic
/// SerializableDictionary classes because their generic arity differs.
/// </summary>
public static class SerializableDictionary
{
    public class Storage<T>
    {
        public T data;
    }
}

public class SerializableDictionary<TKey, TValue, TValueStorage> : SerializableDictionaryBase<TKey, TValue, TValueStorage>
        where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
    public SerializableDictionary() : base() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) { } 
    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

    protected override TValue GetValue(TValueStorage[] storage, int i)
    {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value)
    {
        // A new wrapper is created for every slot on each save, so no wrapper is shared between
        // entries.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}
