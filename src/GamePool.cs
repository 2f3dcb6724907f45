/*
 * Keeps one static pool per derived type, so each class inheriting GamePool<T> gets its own shared
 * lists of inactive and active instances. Spawn reuses the first pooled instance or clones the
 * object it is called on, Recycle moves an active instance back, and RecycleAll recycles every
 * spawned one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePool< T > : MonoBehaviour where T : GamePool< T >
{   

    public static readonly List< T > PooledObjects = new List< T >();

    public static readonly List< T > SpawnedObjects = new List< T >();

    public T Spawn()
    {
        if(PooledObjects.Count > 0)
        {
            SpawnedObjects.Add(PooledObjects[0]);
            PooledObjects[0].gameObject.SetActive(true);
            PooledObjects.Remove(PooledObjects[0]);

            return SpawnedObjects[SpawnedObjects.Count - 1];
        }

        T obj = Instantiate(this.gameObject).GetComponent< T >();
        obj.gameObject.SetActive(true);
        // This branch runs only when the pool is empty, so the suffix is the spawned count; with 3
        // spawned, the new clone ends in 3.
        obj.name = obj.name + (PooledObjects.Count + SpawnedObjects.Count);
        SpawnedObjects.Add(obj);

        return obj;
    }

    public void Recycle()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            SpawnedObjects.Remove(this as T);
            PooledObjects.Add(this as T);
        }
    }

    public static void RecycleAll()
    {
        if(SpawnedObjects.Count < 0)
        {
            return;
        }

        int count = SpawnedObjects.Count;
        for(int i = 0; i < count; i++)
        {
            // Recycle removes the head of the list, and count is read once because the list
            // shrinks.
            SpawnedObjects[0].Recycle();     
        }
    }
}
