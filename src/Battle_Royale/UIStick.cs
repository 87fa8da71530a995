/*
 * Turns a pointer drag into a virtual stick and merges it with keyboard input every frame.
 * OnBeginDrag shows the contour and knob at the touch point and reads the radius. OnDrag moves the
 * knob and stores the clamped offset in drag, and OnEndDrag hides both and zeroes drag. Update
 * rebuilds input from drag plus any held keys, then raises StickChanged every frame, whether or
 * not anything changed. A network disconnect ends the drag through the same path as lifting the
 * finger.
 */
namespace Battle_Royale
{
    using System;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// On-screen stick that appears where a drag begins; Input holds the stick offset plus any held
    /// WASD keys, and Deflection how far the stick is pushed, full while a key is held.
    /// </summary>
    public class UIStick : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Raised from Update once per frame with empty arguments; listeners read Input and
        /// Deflection themselves.
        /// </summary>
        public EventHandler StickChanged;

        [SerializeField] private Image contour;
        [SerializeField] private Image circle;

        private RectTransform rectTransform;

        private float radius;

        private Vector3 start;
        private Vector3 pos;
        private Vector3 vec;
        private Vector3 dir;

        private float len;
        private float deflection;
        private Vector3 tar;
        private Vector3 set;
        /// <summary>
        /// Last stick offset in units of the contour radius, each axis in -1..1. Update starts from
        /// it each frame, so key offsets never pile up across frames.
        /// </summary>
        private Vector2 drag;
        private Vector2 input;

        public Vector2 Input
        {
            get { return this.input; }
        }

        public float Deflection
        {
            get { return this.deflection; }
        }

        protected override void OnSpawn()
        {
            this.rectTransform = this.transform as RectTransform;

            this.contour.gameObject.SetActive(false);
            this.circle.gameObject.SetActive(false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            this.contour.gameObject.SetActive(true);
            this.circle.gameObject.SetActive(true);

            this.start = Utils.GetDragWorldPos(this.rectTransform, eventData);

            this.contour.transform.position = this.start;
            this.circle.transform.position = this.start;

            // The radius is read again on each drag start, as half the contour's rect width.
            this.radius = (this.contour.transform as RectTransform).rect.width / 2;

            this.drag = Vector2.zero;
            this.input = this.drag;
        }

        public void OnDrag(PointerEventData eventData)
        {
            this.pos = Utils.GetDragWorldPos(this.rectTransform, eventData);

            this.vec = this.pos - this.start;
            this.dir = this.vec.normalized;

            this.len = this.vec.magnitude;
            // Deflection is clamped to 0..1, so dragging past the contour still gives a unit-length
            // offset. Example: radius 50, finger 80 away gives 1, 25 away gives 0.5.
            this.deflection = Mathf.Clamp01(this.len / this.radius);

            // tar has length equal to deflection, so a stick pushed halfway to the right gives
            // (0.5, 0).
            this.tar = this.dir * this.deflection;

            // Knob position in world space, held to the contour edge. With radius 50 and a start
            // at x 100, any far drag to the right puts it at x 150.
            this.set = this.start + this.tar * this.radius;

            this.drag = new Vector2(this.tar.x, this.tar.y);
            this.circle.transform.position = this.set;
            this.input = this.drag;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.contour.gameObject.SetActive(false);
            this.circle.gameObject.SetActive(false);

            this.drag = Vector2.zero;
            this.input = this.drag;
        }

        public void Update()
        {
            // Key offsets are added on top of the stick value, so drag (1, 0) with D held gives
            // (2, 0).
            this.input = this.drag;

            if (UnityEngine.Input.GetKey(KeyCode.W))
            {
                this.input = new Vector2(this.input.x, this.input.y + 1);
            }

            if (UnityEngine.Input.GetKey(KeyCode.S))
            {
                this.input = new Vector2(this.input.x, this.input.y - 1);
            }

            if (UnityEngine.Input.GetKey(KeyCode.A))
            {
                this.input = new Vector2(this.input.x - 1, this.input.y);
            }

            if (UnityEngine.Input.GetKey(KeyCode.D))
            {
                this.input = new Vector2(this.input.x + 1, this.input.y);
            }

            // Opposite keys cancel. With W and S both held, input equals drag and Deflection keeps
            // its stick value.
            if (this.input != this.drag)
            {
                this.deflection = 1;
            }

            if (this.StickChanged != null)
            {
                this.StickChanged.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            // Null is passed as the event data; OnEndDrag does not read it.
            this.OnEndDrag(null);
        }

        public void SetDependencies(NetGame netGame)
        {
            Boot.NetGame.Disconnected += this.OnDisconnected;
        }
    }
}
