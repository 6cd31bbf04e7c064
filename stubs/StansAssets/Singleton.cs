// Stand-in for Stan's Assets' SA.Common.Pattern: a MonoBehaviour singleton made on first use.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		/// <summary>The one T, on a new GameObject named after T when none exists (or the last one was destroyed).</summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}
}
