/*
 * The scene's one sorting service. Every IsoTransform passes through it when it moves, and it
 * hands the object to the sorting strategy on the same GameObject (a HeuristicSorting is added
 * when there is none). It also lends its tween manager to the world's object animations.
 */
using UnityEngine;

namespace Isometry {
	public class IsoSorting : MonoBehaviour {
		public static IsoSorting Instance;

		public UTweenManager tween;

		private SortingStrategy _strategy;

		void Awake() {
			Instance = this;
		}

		void OnDestroy() {
			if (Instance == this) {
				Instance = null;
			}
		}

		private SortingStrategy strategy {
			get {
				if (_strategy == null) {
					_strategy = GetComponent<SortingStrategy>();
					if (_strategy == null) {
						_strategy = gameObject.AddComponent<HeuristicSorting>();
					}
				}
				return _strategy;
			}
		}

		public void Resolve(IsoTransform isoTransform) {
			strategy.Resolve(isoTransform);
		}

		public void Remove(IsoTransform isoTransform) {
			strategy.Remove(isoTransform);
		}
	}
}
