using System.Collections.Generic;
using UnityEngine;

namespace PelnoNor.Utils
{
	/// <summary>
	/// Hands out instances of a prefab by position: SetIndex rewinds, GetPooledObject gives the
	/// instance at the index and moves on, making a new one under the pool when it runs out.
	/// </summary>
	public class IndexedObjectPool : MonoBehaviour
	{
		public GameObject prefab;

		private readonly List<GameObject> _objects = new List<GameObject>();
		private int _index;

		public void SetIndex(int index, bool deactivateRest)
		{
			_index = index;
			if (deactivateRest)
			{
				for (int i = index; i < _objects.Count; i++)
				{
					_objects[i].SetActive(false);
				}
			}
		}

		public GameObject GetPooledObject()
		{
			if (_index == _objects.Count)
			{
				GameObject instance = Instantiate(prefab);
				instance.transform.SetParent(transform, false);
				// Active like an instance of an active prefab, so its Awake has run.
				instance.SetActive(true);
				_objects.Add(instance);
			}

			return _objects[_index++];
		}
	}
}
