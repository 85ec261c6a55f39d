/*
 * Preallocates a fixed number of inactive scene item instances and hands them out; an item counts
 * as in use while its GameObject is active in the hierarchy. Init must run before the other
 * methods, which read pooledItems.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that handles pooling for scene items.
/// </summary>
[Serializable]
public class SceneItemPooler
{
    [SerializeField] public SceneItemBaseCtrl itemToPool;
    [SerializeField] public int amountToPool;

    public SceneItemBaseCtrl[] pooledItems;

    public SceneItemPooler()
    {
    }

    //SETUP

    public void Init()
    {
        pooledItems = new SceneItemBaseCtrl[amountToPool];
        for (int i = 0; i < amountToPool; i++)
        {
            // Instances are created inactive under the scene item container.
            SceneItemBaseCtrl newSceneItem = Utils.CreateInstance(itemToPool.gameObject, SceneController.instance.SceneItemContainer.gameObject, false).GetComponent<SceneItemBaseCtrl>();
            pooledItems[i] = newSceneItem;
        }
    }

    //RESET

    public void Reset()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledItems[i].gameObject.activeInHierarchy)
            {
                SceneItemBaseCtrl sceneItemController = pooledItems[i];
                sceneItemController.Kill();
            }
        }
    }

    //SCENE ITEMS

    public SceneItemBaseCtrl GetPooledItem()
    {
        for (int i = 0; i < amountToPool; i++)
        {
            // The returned item is still inactive, so until the caller activates it the next call
            // returns the same one.
            if (!pooledItems[i].gameObject.activeInHierarchy)
            {
                return pooledItems[i];
            }
        }
        // Null means every instance is active; the pool never grows.
        return null;
    }

    public int GetActiveCount()
    {
        int count = 0;
        for (int i = 0; i < amountToPool; i++)
        {
            if (pooledItems[i].gameObject.activeInHierarchy)
            {
                count++;
            }
        }
        return count;
    }
}
