/*
 * Holds an object's isometric position, size and rotation and keeps its Unity transform in step.
 * Setting Position passes the object to the shared IsoSorting instance, which places it on screen
 * and sets its sprite order or depth. It then shifts any IsoTransform descendants by the same
 * delta. Start registers the object and caches its descendants, and OnDestroy unregisters it.
 * Input code calls the handle methods, which pass taps, long presses and touch start and end on to
 * the assigned delegates. updateCollider sizes a 2D box collider from the isometric footprint.
 */
using System;
using System.Collections.Generic;
using Isometry;
using UnityEngine;

namespace Isometry {
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class IsoTransform : MonoBehaviour {

        private bool drawSelectedGizmo;

        public bool EditingLocked;
        private int _lastChildCount;
        [SerializeField, HideInInspector]
        protected float _rotation;
        /// <summary>
        /// Returns true when the handler has consumed the event; handleLongClick relies on this.
        /// </summary>
        public delegate bool LongClickHandler (IsoTransform tr);
        public delegate void ClickDelegate ();               
        /// <summary>
        /// Not saved by Unity serialization, so it must be assigned again at runtime.
        /// </summary>
        [NonSerialized]
        public ClickDelegate signalOnClick = null;
        public LongClickHandler longClickHandler = null;
        public LongClickHandler touchStartHandler = null;
        public LongClickHandler touchEndHandler = null;
        private UTweenable _tweenNode;
        public bool autoSize;

        [HeaderAttribute("Sorting")]
        public Vector3 sortingAnchor = Vector3.zero;
        [HeaderAttribute("Snap")]
        public Vector3 snapToGrid = Vector3.one * 0.5f;
        public Vector3 snapLevel = Vector3.zero;
        public float sortingConstant = 1f;

        private readonly List<IsoTransform> _children = new List<IsoTransform>();

        [HideInInspector, SerializeField]
        private Vector3 _position = Vector3.zero;

        [SerializeField, HideInInspector]
        private Vector3 _size = Vector3.one;

        [ExposeProperty]   
        public Vector3 Position {
            get { return _position; }
            set 
            {
                // The delta is taken before the field is overwritten, so descendants move by the
                // same amount: (1,0,1) to (2,0,1) gives (1,0,0).
                Vector3 dif = value - _position;
                _position = value;
                
                // Unlike Start and OnDestroy, this does not check IsoSorting.Instance for null, so
                // the setter needs a sorting instance in the scene.
                IsoSorting.Instance.Resolve (this);

                if (transform.childCount != _lastChildCount) {
                    UpdateChildren ();
                }

                if (transform.childCount <= 0) {
                    return;
                }

                // Each descendant's stored field is changed directly, which bypasses its own
                // Position setter.
                for (int i = 0; i < _children.Count; i++) {
                    _children [i]._position += dif;
                    IsoSorting.Instance.Resolve (_children [i]);
                }
            }
        }

        [ExposeProperty]
        public Vector3 Size {
            get { return _size; }
            set { _size = value; }
        }

        [ExposeProperty]
        public virtual float Rotation {
            get { return _rotation; }
            set { _rotation = value; }
        }

        /// <summary>
        /// The box is centred on Position: Position (0,0,0) with Size (2,1,2) gives Min
        /// (-1,-0.5,-1) and Max (1,0.5,1).
        /// </summary>
        public Vector3 Min {
            get { return Position - Size / 2; }
        }
        public Vector3 Max {
            get { return Position + Size / 2; }
        }
        

        /// <summary>
        /// This is the world z of the transform; writing it keeps x and y.
        /// </summary>
        public float Depth {
            get { return transform.position.z;  }
            set { transform.position = new Vector3(transform.position.x, transform.position.y, value); }
        }
        
        /// <summary>
        /// Lets callers test for a tween component without the getter below creating one.
        /// </summary>
        public bool hasTweenNode()
        {
            return _tweenNode != null;
        }

        public UTweenable tweenNode {
            get {
                // Adds UTweenable on first use, so after this the getter never returns null.
                if (_tweenNode == null) {
                    _tweenNode = NGUITools.AddMissingComponent<UTweenable> (gameObject);
                }
                return _tweenNode;
            }
        }

        // Update visible children list

        private void UpdateChildren() {
            // GetComponentsInChildren includes this object itself, so it is skipped and the count
            // holds descendants only.
            _children.Clear();
            for (int i = 0; i < GetComponentsInChildren<IsoTransform>().Length; i++) {
                IsoTransform child = GetComponentsInChildren<IsoTransform>()[i];
                if (child != this) {
                    _children.Add(child);
                }
            }
            _lastChildCount = _children.Count;
        }

        

        private void Start() {
            // The check lets objects that load before the sorting instance exists start without
            // error.
            if (IsoSorting.Instance != null) {
                IsoSorting.Instance.Resolve(this);
            }
            UpdateChildren ();
        }

        protected virtual void onStart() {

        }

        

        private void OnDestroy() {
            // Keeps destroyed objects out of the strategy's Entities set.
            if (IsoSorting.Instance != null) {
                IsoSorting.Instance.Remove(this);
            }
            transform.hideFlags = HideFlags.None;
        }

        bool _sp_checked;
        public SpriteRenderer sprite;
        protected int sorting_order;

        SpriteRenderer spriteRenderer
        {
            get
            {
                // _sp_checked limits the lookup to one attempt even if no SpriteRenderer exists. A
                // sprite assigned in the inspector is used instead.
                if (sprite == null && !_sp_checked)
                {
                    _sp_checked = true;
                    sprite = GetComponent<SpriteRenderer>();
                }
                return sprite;
            }
        }

        public enum GizmoColor {White, Green, Red, Blue, Transparent};
        [HeaderAttribute("Editor")]
        public GizmoColor gizmoColor;
        private bool ShowBounds = true;

        public Vector3 SpriteScale {
            get {
                return Vector3.one;
            }
        }

        // Sorting

        public virtual float SortingOrder
        {
            set
            {
                if (spriteRenderer != null)
                {
                    // A value of 3.6 becomes order 4. Without a SpriteRenderer nothing is stored,
                    // and getSortingOrder keeps its previous value.
                    int sortingOrder = Mathf.RoundToInt(value);
                    spriteRenderer.sortingOrder = sortingOrder;
                    this.sorting_order = sortingOrder;
                }
            }
        }

        public virtual int getSortingOrder() {
            return sorting_order;
        }

        // Other stuff

        public void Translate(Vector3 delta)
        {
            // A zero delta returns early, so no Resolve runs.
            if (delta == Vector3.zero)
            {
                return;
            }
            Position += delta;
        }

        public void handleClick() {
            if (signalOnClick != null) {
                signalOnClick();
            }
        }

        public void handleLongClick(){
            // With no handler, or a handler that returns false, the long press is treated as an
            // ordinary click.
            if (longClickHandler == null || !longClickHandler(this))
            {
                handleClick();
            }
        }

        public void handleClickStart() {
            if( touchStartHandler!= null )
                touchStartHandler(this);
        }

        public void handleClickFinish ()
        {
            if (touchEndHandler != null)
                touchEndHandler (this);
        }

        [HeaderAttribute("Collider")]
        public bool hasCollider = false;
        public Vector2 colliderScale = Vector2.one;

        public void updateCollider() {

            var boxCollider = GetComponent<BoxCollider2D>();
            // A collider is added only when hasCollider is set. An existing collider is resized
            // either way.
            if (hasCollider && boxCollider == null)
            {
                boxCollider = NGUITools.AddMissingComponent<BoxCollider2D> (gameObject);
            }

            if (boxCollider != null)
            {
                var objectSize = this.Size;
                
                var vsize = objectSize.x;
                var hsize = objectSize.z;
                // The width is the x and z footprint projected through the iso angle: with x = z =
                // 1 and an angle of 30, this gives 2 × 0.5 = 1.
                var hsize2 = (hsize + vsize) * Mathf.Sin (Isometric.IsoAngle * Mathf.Deg2Rad);
                
                boxCollider.size = new Vector2 (hsize2 * colliderScale.x, objectSize.y * colliderScale.y);
                // This blocks hand edits in the inspector, because the size is recomputed here.
                boxCollider.hideFlags = HideFlags.NotEditable;
            }
        }
    }
}
