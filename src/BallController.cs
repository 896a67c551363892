using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
	/// <summary>
	/// The ball. Its item part (the equipped ball, its look and fading) is BallItemInstance; this
	/// adds the flight: the ball moves by its own velocity under its own gravity, and the tricks
	/// aim it by giving it the velocity that reaches a point in a given time.
	/// </summary>
	public class BallController : BallItemInstance
	{
		[SerializeField]
		protected float _gravity = 9.81f;

		[SerializeField]
		protected float _spinSpeed = 360f;

		[SerializeField]
		protected Transform _lookTarget;

		private static BallController _instance;

		private Vector3 _spinAxis = Vector3.right;

		public static BallController Instance
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<BallController>();
				return _instance;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			_instance = this;
			// Registers this instance as the ball that TrickDefinition uses, as the kicker does.
			TrickDefinition.Ball = this;
		}

		/// <summary>
		/// While moving, each frame moves the ball by its velocity (and gravity, when on) and spins
		/// its graphics. A ball falling to the ground (height 0) lands there and lies still until
		/// it is reset or kicked again.
		/// </summary>
		private void Update()
		{
			if (!IsMoving)
				return;

			transformCached.position = NextFramePosition;
			if (UseGravity)
				Velocity += Gravity * Time.deltaTime;
			GraphicsTransform.Rotate(_spinAxis, _spinSpeed * Time.deltaTime);

			if (transformCached.position.y < 0f && Velocity.y < 0f)
				Land();
		}

		public Vector3 Velocity { get; set; }

		public bool UseGravity { get; set; } = true;

		/// <summary>
		/// False while the ball rests (after Reset) or is held (a stall); the ball only flies
		/// while it is true.
		/// </summary>
		public bool IsMoving { get; set; }

		/// <summary>
		/// Where the ball will be after the next frame, if its flight goes on as it is.
		/// </summary>
		public Vector3 NextFramePosition
		{
			get
			{
				float dt = Time.deltaTime;
				Vector3 position = transformCached.position + Velocity * dt;
				if (UseGravity)
					position += Gravity * (0.5f * dt * dt);
				return position;
			}
		}

		public Transform LookTarget
		{
			get { return _lookTarget; }
		}

		protected Vector3 Gravity
		{
			get { return new Vector3(0f, -_gravity, 0f); }
		}

		/// <summary>
		/// Seconds until the ball, flying as it is now, comes down to the height. A height above
		/// the top of the flight gives the time to the top.
		/// </summary>
		public float GetTimeToHeight(float height)
		{
			float vy = Velocity.y;
			float above = transformCached.position.y - height;
			// above + vy*t - g*t*t/2 = 0, the later of the two roots.
			float discriminant = vy * vy + 2f * _gravity * above;
			return (vy + Mathf.Sqrt(Mathf.Max(discriminant, 0f))) / _gravity;
		}

		/// <summary>
		/// Gives the ball the velocity that takes it, under gravity, to the position in time
		/// seconds.
		/// </summary>
		public void MoveToPosition(Vector3 position, float time)
		{
			Velocity = (position - transformCached.position) / time - Gravity * (0.5f * time);
		}

		public void MoveToNextTrick()
		{
			MoveToNextTrick(Vector3.zero);
		}

		/// <summary>
		/// Sends the ball to where the next trick wants it, shifted by offset (how far the kicker
		/// moves before then), arriving after the transition time TrickManager gives.
		/// </summary>
		public void MoveToNextTrick(Vector3 offset)
		{
			MoveToPosition(TrickManager.CurrentState.Next.DesiredBallPosition + offset, TrickManager.NextTrickTransitionTime);
		}

		/// <summary>
		/// Spins the ball around a new random axis, as after a touch.
		/// </summary>
		public void Rotate()
		{
			_spinAxis = Random.onUnitSphere;
		}

		/// <summary>
		/// Puts the ball at rest where the current trick state wants it (the idle spot at the
		/// kicker's feet), ready for the first kick.
		/// </summary>
		public void Reset()
		{
			IsMoving = false;
			UseGravity = true;
			Velocity = Vector3.zero;
			transformCached.position = TrickManager.CurrentState.DesiredBallPosition;
		}

		/// <summary>
		/// Sets the ball flying from where it is, with the velocity it has been given.
		/// </summary>
		public void Restart()
		{
			UseGravity = true;
			IsMoving = true;
		}

		/// <summary>
		/// Finds a ball of the config by its asset name; null when there is none.
		/// </summary>
		public BallAsset GetBallByName(string aName)
		{
			return Config.Find(b => b.name == aName);
		}

		private void Land()
		{
			float sqrSpeed = Velocity.sqrMagnitude;
			Vector3 position = transformCached.position;
			position.y = 0f;
			transformCached.position = position;
			Velocity = Vector3.zero;
			UseGravity = false;
			Manager<BallSounds>.Instance.OnGroundBounce(sqrSpeed);
		}
	}
}
