/*
 * Base for pooled components, with empty OnSpawned and OnDespawned hooks.
 */
using UnityEngine;
using EZ_Pooling;

public class PoolMonoBehaviour : MonoBehaviour
{
	public PoolMonoBehaviour ()
	{
	}

    void OnSpawned() 
    {
    }

    void OnDespawned() 
    {
        
    }
}
