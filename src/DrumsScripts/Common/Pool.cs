/*
 * Two fixed-size object pools that hand out pre-instantiated copies of a prefab in round-robin
 * order. The wrapped index means the oldest object is handed out again, whether or not it is still
 * in use. Pool<T> activates objects as it hands them out. The untyped Pool leaves active state to
 * the caller and counts total handouts.
 */
using System;
using UnityEngine;

namespace DrumsScripts.Common
{
    public class Pool<T> where T : MonoBehaviour
    {
        private static readonly Quaternion QuaternionIdentity = Quaternion.identity;
        /// <summary>
        /// Objects are parked at this off-screen point until handed out, and again after Reset.
        /// </summary>
        private static readonly Vector3 SpawnPoint = new Vector3(-3000, 3000, 0);

        private readonly int _size;
        private readonly T[] _pool;

        private int _indexOfNextObject;

        public Pool(T gameObjectPrefab, int size, Transform parent)
        {
            _size = size;
            _pool = new T[_size];
            for (var i = 0; i < _size; i++)
            {
                var gameObject = UnityEngine.Object.Instantiate(
                    gameObjectPrefab.gameObject, SpawnPoint, QuaternionIdentity,
                    parent);

                // Each instance is briefly active while its T component is fetched, then parked
                // inactive.
                gameObject.SetActive(true);
                _pool[i] = gameObject.GetComponent<T>();
                gameObject.SetActive(false);
            }
        }

        public T NextObject()
        {
            // Round robin: with size 3, successive calls return slots 0, 1, 2, 0. A size of 0
            // makes the modulo divide by zero.
            var nextObject = _pool[_indexOfNextObject];

            _indexOfNextObject = (_indexOfNextObject + 1) % _size;

            nextObject.gameObject.SetActive(true);

            return nextObject;
        }

        /// <summary>
        /// Reset does not rewind _indexOfNextObject, so handing out continues from the same slot.
        /// </summary>
        public void Reset()
        {
            for (var i = 0; i < _size; i++)
            {
                var transform = _pool[i].transform;
                transform.position = SpawnPoint;
                transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the internal array itself, so changes to its elements change the pool.
        /// </summary>
        public T[] Objects()
        {
            return _pool;
        }
    }

    public class Pool
    {
        private static readonly Quaternion QuaternionIdentity = Quaternion.identity;
        private static readonly Vector3 SpawnPoint = new Vector3(-3000, -3000, 0);

        private readonly int _size;
        private readonly GameObject[] _pool;

        private int _indexOfNextObjectCircular;
        /// <summary>
        /// Counts every NextObject call since construction and is never reset.
        /// </summary>
        private int _indexOfNextObjectNonCircular;

        public Pool(GameObject gameObjectPrefab, int size, Transform parent)
        {
            _size = size;
            _pool = new GameObject[_size];
            for (var i = 0; i < _size; i++)
            {
                var gameObject = UnityEngine.Object.Instantiate(gameObjectPrefab, SpawnPoint, QuaternionIdentity,
                    parent);

                // localPosition is set relative to the parent, while Reset sets the world
                // position.
                gameObject.transform.localPosition = SpawnPoint;
                _pool[i] = gameObject;
            }
        }

        /// <summary>
        /// Unlike Pool&lt;T&gt;, this does not activate the object. After Reset it stays inactive
        /// until the caller activates it.
        /// </summary>
        public GameObject NextObject()
        {
            _indexOfNextObjectNonCircular++;

            var nextObject = _pool[_indexOfNextObjectCircular];
            _indexOfNextObjectCircular = (_indexOfNextObjectCircular + 1) % _size;

            return nextObject;
        }

        public int GetIndexOfNextObjectNonCircular()
        {
            return _indexOfNextObjectNonCircular;
        }

        public void Reset()
        {
            for (var i = 0; i < _size; i++)
            {
                var gameObject = _pool[i];
                gameObject.SetActive(false);
                var transform = gameObject.transform;
                transform.position = SpawnPoint;
            }
        }
    }
}
