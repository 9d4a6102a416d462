/*
 * Places each IsoTransform on screen from its isometric position and sets its draw order directly,
 * with no separate sorting pass. The order is either a sprite sorting order or a transform z
 * depth, both taken from one anchor point inside the object's box. Resolve also records the object
 * in a set that Entities exposes and Remove prunes, so Sort has nothing to do.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Isometry
{
    public class HeuristicSorting : SortingStrategy {

        public bool turnOffDepthSorting = false;

        private HashSet<IsoTransform> _entities = new HashSet<IsoTransform> ();
        public float minXY = 1000;

        /// <summary>
        /// Takes the point inside the box that sortingAnchor gives as a fraction of size, converts
        /// it to screen space and returns its screen z minus the box top. For example, size (2,2,2)
        /// at the origin with anchor zero gives p1 (-1,-1,-1) and max.y 1, so the result is
        /// screen.z - 1.
        /// </summary>
        public static float getZCoordinate(Vector3 sortingAnchor, Vector3 size, Vector3 position)
        {
            Vector3 min = position - size / 2;
            Vector3 max = position + size / 2;

            Vector3 p1 = min + Vector3.Scale(size, sortingAnchor);
            
            Vector3 screen = Isometric.IsoToScreen(p1);

            return -(-screen.z + max.y);
        }

        public override void Resolve(IsoTransform isoTransform)
        {
            Transform transform = isoTransform.transform;
            
            Vector3 position = isoTransform.Position;
            transform.localPosition = Isometric.IsoToScreen(position);
            
            if (isoTransform.autoSize)
            {
                transform.localScale = isoTransform.SpriteScale;
            }

            if (turnOffDepthSorting)
            {
                // The value is negated and doubled; IsoTransform.SortingOrder then rounds it to an
                // int.
                isoTransform.SortingOrder = - getZCoordinate(isoTransform.sortingAnchor, 
                        isoTransform.Size, 
                        isoTransform.Position) * 2;
            } else {
                isoTransform.SortingOrder = 0;
                isoTransform.Depth = getZCoordinate(isoTransform.sortingAnchor, 
                        isoTransform.Size, 
                        isoTransform.Position);
            }
            // A HashSet keeps repeated Resolve calls for the same object from adding duplicates.
            _entities.Add(isoTransform);
        }

        public override IEnumerable<IsoTransform> Entities
        {
            get { return _entities; }
        }

        public override void Remove(IsoTransform isoTransform)
        {
            _entities.Remove(isoTransform);
        }

        public override void Sort()
        {
        }
    }
}
