using System;
using UnityEngine;

/// <summary>
/// Use this if you want to serialize (Key, Value) pair that are given 
/// in the inspector.
/// </summary>
[System.Serializable]
public class StringStringDictionary : SerializableDictionary<string, string> {}


[Serializable]
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color> { }
/// <summary>
/// Color[] values are wrapped in a Storage object because Unity does not serialize arrays of arrays
/// directly.
/// </summary>
[Serializable]
public class ColorArrayStorage : SerializableDictionary.Storage<Color[]> { }
[Serializable]
public class StringColorArrayDictionary: SerializableDictionary<string,Color[],ColorArrayStorage> {}


[Serializable]
public class MyClass
{
    public int i;
    public string str;
}
