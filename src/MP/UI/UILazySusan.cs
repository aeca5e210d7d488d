/*
 * Lays out instantiated copies of prefabs, keyed by int, on a circle of the given radius around a
 * pivot, each copy facing lookAtTarget. AddOrSet stores the copies. Apply parents them to the
 * pivot and sets the wedge angle to 360 divided by the item count. SpinTo then places the chosen
 * key at angle zero and the rest after it. Clear destroys the pivot's children but leaves the
 * dictionary entries in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MP.UI{
public class UILazySusan : MonoBehaviour {
    [SerializeField][Header("this, if none")]
    Transform _pivot;
    [Header("this, if none")][SerializeField]
    Transform lookAtTarget;
    [SerializeField]
    float radius =5f;
    /// <summary>
    /// Apply and SpinTo index this by position, so the keys must be exactly 0..Count-1.
    /// </summary>
    Dictionary<int, AngleAtTransform> items = new Dictionary<int, AngleAtTransform>();
    float wedgeAngle = 30f;
    

    public int Count{
        get{return items.Count;}
    }

    class AngleAtTransform{
        public Transform t;

    }

    void Awake(){
        if(!_pivot) _pivot = transform;

        if(!lookAtTarget) lookAtTarget = _pivot;

        Clear();
    }

    public void AddOrSet(int key, Transform t){
        if(items.ContainsKey(key)){
            // Clear may have destroyed the item already.
            if(items[key].t) Destroy( items[key].t.gameObject );
            items.Remove(key);
        }
        // The dictionary holds a fresh instance, not the prefab passed in.
        items[key] = new AngleAtTransform{ t = Instantiate(t) };
    }

    public Transform GetItem(int key){
        AngleAtTransform ang;
        if(items.TryGetValue(key, out ang)) return ang.t;
        return null;
    }
    
    public void Apply(){
        if(items.Keys.Count == 0) return;

        // For example, 4 items give 90-degree wedges.
        wedgeAngle = 360f/items.Keys.Count; 
        float ang = 0;
        for(int key = 0; key < items.Keys.Count; key++)
        {
            items[key].t.SetParent(_pivot);
            ang += wedgeAngle;
        }
        SpinTo(0);

    }

    public void SpinTo(int key){
        // Negative keys are wrapped; for example, -1 with 3 items becomes 2.
        while(key < 0 ){
            key += items.Keys.Count;
        }

        float ang = 0;
        {
            Transform t;
            // With 3 items and key 4, item 1 goes to 0 degrees, item 2 to 120 degrees and item 0
            // to 240 degrees.
            for(int wrapKey = key; wrapKey < key + items.Keys.Count; wrapKey++)
            {
                t = items[wrapKey%items.Keys.Count].t;

                t.localPosition = Quaternion.AngleAxis(ang, Vector3.up) * Vector3.forward * radius;
                // Rotation is computed after the new position is set, so each item faces the
                // target from its new spot.
                t.rotation = Quaternion.LookRotation(lookAtTarget.position - t.position);
                ang += wedgeAngle;
            }
        }

    }

    public void Select(int key)
    {

    }
    

    public void Clear()
    {
        foreach(var kid in _pivot.GetComponentsInChildren<Transform>())
        {
            if(kid != _pivot)
            Destroy(kid.gameObject);
        }
    }
}
}
