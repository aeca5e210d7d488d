/*
 * Concrete serializable subclass that fixes SerializableDictionary to Quaternion keys and MyClass
 * values.
 */
using UnityEngine.Networking; using UnityEngine;

[System.Serializable]
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass> { } 
