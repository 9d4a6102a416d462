/*
 * Base component for sorting strategies: Resolve places and registers objects, Remove drops them,
 * Entities lists them, and Sort orders them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Isometry
{
    public abstract class SortingStrategy : MonoBehaviour {
        public abstract void Resolve(IsoTransform isoTransform);
        public abstract void Sort();
        public abstract IEnumerable<IsoTransform> Entities { get; }
        public abstract void Remove(IsoTransform isoTransform);
    }
}
