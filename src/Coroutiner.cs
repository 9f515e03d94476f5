/*
 * Runs a coroutine from code with no MonoBehaviour of its own. Each call makes a new GameObject
 * with a CoroutinerInstance, which survives scene loads and destroys its GameObject once the
 * iterator ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        GameObject coroutinerGameObject = new GameObject("Coroutiner");
        CoroutinerInstance coroutiner = coroutinerGameObject.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
        return coroutiner.ProcessWork(iterationResult);
    }
}

public class CoroutinerInstance : MonoBehaviour
{
    private void Awake()
    {
        // The coroutiner has to survive among scene changes
        DontDestroyOnLoad(this);
    }

    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Waiting on the nested coroutine holds back the Destroy below until the work is done.
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
