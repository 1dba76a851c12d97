// Stand-in for the TrelloAPI client asset: CustomCoroutine, a coroutine that keeps the last value its routine yields.
using System.Collections;
using UnityEngine;

namespace TrelloAPI
{
	public class CustomCoroutine
	{
		public Coroutine coroutine;
		public object result;

		public CustomCoroutine(MonoBehaviour owner, IEnumerator target)
		{
			coroutine = owner.StartCoroutine(Run(target));
		}

		private IEnumerator Run(IEnumerator target)
		{
			while (target.MoveNext())
			{
				result = target.Current;
				yield return result;
			}
		}
	}
}
