/*
 * Destroys its own game object once the time added up each frame reaches destroyAfter seconds,
 * which defaults to 2.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyTimer : MonoBehaviour
{
    public float destroyAfter;

    private float timer;

    public DestroyTimer()
    {
        destroyAfter = 2;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        timer = timer + Time.deltaTime;
        if (destroyAfter <= timer)
        {
            Destroy(gameObject);
        }
    }
}
