/*
 * A keyed store for items that report their own key. Every Ingest overload ends in Ingest(item,
 * key), where a later item replaces an earlier one under the same key; Get and TryGetValue read
 * items back, and Remove deletes by the item's own key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cutscenes
{
    public class LocalDataManager<K,V> where V : class, LocalData<K>
    {
        private  Dictionary<K, V> itemsMap = new Dictionary<K, V>();

        public void Ingest(IEnumerable<V> items)
        {
            foreach (var item in items)
            {
                var key = item.GetKey();
                this.Ingest(item, key);
            }
        }

        public void Ingest(List<V> items, Func<V,K> f)
        {
            foreach (var item in items)
            {
                var key = f.Invoke(item);
                this.Ingest(item, key);
            }
        }

        public void Ingest(V item)
        {
            Ingest(item, item.GetKey());
        }

        public void Ingest(V item, K k)
        {
            // Replacing a different instance logs a warning; ingesting the same instance again is
            // silent, since != on a class-constrained type parameter compares references.
            if (this.itemsMap.ContainsKey(k) && this.itemsMap[k] != item)
            {
				Debug.LogWarning($"[LocalDataManager] Item of type:{typeof(V)} has an already existing ID:{k}");
            }
            this.itemsMap[k] = item;
        }

        public V Get(K id)
        {
            V val = default(V);
            bool result = itemsMap.TryGetValue(id, out val);
            if (result)
                return val;

            Debug.LogWarning($"[DATA:{typeof(V)}] could not find id of:{id}");
            return default(V);
        }

        public bool TryGetValue(K id, out V val)
        {
            return itemsMap.TryGetValue(id, out val);
        }

        public bool Remove(V val)
        {
            // Removes whatever sits under val's own key, so an item ingested under a key from a
            // custom function may not be found.
            return this.itemsMap.Remove(val.GetKey());
        }
    }
}
