// Small working replacement of PoolManager (PathologicalGames): named pools that hand out despawned
// instances of a prefab again before they make new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		List<Transform> spawned = new List<Transform>();
		Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake() { PoolManager.Pools[poolName] = this; }

		public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }

		/// <summary>A despawned instance of that prefab again, else a new one; active under the pool.</summary>
		public Transform Spawn(Transform prefab)
		{
			Transform instance = null;
			foreach (KeyValuePair<Transform, Transform> pair in prefabOf)
				if (pair.Value == prefab && pair.Key != null && !spawned.Contains(pair.Key)) instance = pair.Key;
			if (instance == null)
			{
				instance = Instantiate(prefab);
				prefabOf[instance] = prefab;
			}
			instance.parent = transform;
			instance.localPosition = prefab.localPosition;
			instance.gameObject.SetActive(true);
			spawned.Add(instance);
			return instance;
		}

		/// <summary>Deactivates the instance for reuse; twice is harmless.</summary>
		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) return;
			instance.gameObject.SetActive(false);
			instance.parent = transform;
		}

		public void DespawnAll()
		{
			foreach (Transform t in spawned.ToArray()) Despawn(t);
		}
	}
}
