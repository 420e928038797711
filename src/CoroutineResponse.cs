/*
 * Runs a wrapped enumerator as a coroutine on the given owner and stores each value it yields in
 * result. A caller can yield on coroutine and then read the last value the enumerator produced.
 */
using System.Collections;
using UnityEngine;

public class CoroutineResponse
{
    public object result;
	private IEnumerator target;

	public CoroutineResponse(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        this.coroutine = owner.StartCoroutine(this.Run());
    }

    public Coroutine coroutine { get; private set; }

    private IEnumerator Run()
    {
        while (this.target.MoveNext())
        {
            this.result = this.target.Current;
            yield return this.result;
        }
    }
}
