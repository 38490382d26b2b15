/*
 * Defines the marker an arrow homes onto: after Setup snaps it to a real target transform, each
 * physics step moves it toward that transform, either instantly or by interpolating with
 * Mathfx.Hermite. The 3D and 2D subclasses move it through their rigidbody so it stays in the
 * physics step.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public abstract class AbsArrowHomingTarget : MonoBehaviour
    {
        [Tooltip("Negative for instant")]
        [SerializeField] float catchUpSpeed = 7;
        [Header("Read Only")]
        [SerializeField] Transform target;

        protected abstract Vector3 Position { get; set; }

        protected virtual void Awake()
        {
        }

        public virtual void Setup(Transform actualTargetRef, float homingCatchupSpeed)
        {
            target = actualTargetRef;
            transform.position = target.position;
            catchUpSpeed = homingCatchupSpeed;
        }

        /// <summary>
        /// A positive speed passes Hermite a step fraction of speed times the step; e.g. 7 at 0.02
        /// s gives 0.14 per step, so the marker lags a moving target. Zero or below follows
        /// exactly.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (catchUpSpeed > 0)
            {
                Vector3 newPos = Mathfx.Hermite(Position, target.position, catchUpSpeed * Time.fixedDeltaTime);
                Position = newPos;
            } else
            {
                Position = target.position;
            }
        }
    }

    public class ArrowHomingTarget : AbsArrowHomingTarget
    {
        Rigidbody rb3d;

        protected override void Awake()
        {
            base.Awake();
            rb3d = GetComponent<Rigidbody>();
        }

        public override void Setup(Transform actualTargetRef, float homingCatchupSpeed)
        {
            base.Setup(actualTargetRef, homingCatchupSpeed);
            // Fetched again here so the rigidbody reference is set whenever Setup has run.
            rb3d = GetComponent<Rigidbody>();
        }

		protected override Vector3 Position
		{
			get => rb3d.position;
			set => rb3d.MovePosition(value);
		}
    }

    public class ArrowHomingTarget2D : AbsArrowHomingTarget
    {
        Rigidbody2D rb2d;

        protected override Vector3 Position
        {
            get => rb2d.position;
            // The Vector3 value converts to a Vector2, so its z part is dropped.
            set => rb2d.MovePosition(value);
        }

        protected override void Awake()
        {
            base.Awake();
            rb2d = GetComponent<Rigidbody2D>();
        }
    }
}
