/*
 * A base pooler whose subclasses fill their pool when Awake runs.
 */
using UnityEngine;

public abstract class ObjectPooler : MonoBehaviour
{
    void Awake() { this.FillObjectPool(); }
    
    protected abstract void FillObjectPool();
    public abstract GameObject GetPooledGameObject();
}
