/*
 * Each physics step, reads the wheel's ground contact and, by the tag of the hit collider, sets
 * friction stiffness, skid particles, skid audio and a chain of skid marks. "Ground" gives offroad
 * stiffness and skid marks with no particles or sound. "Road" gives stiffness 1, with particles,
 * sound and marks while skidding. Any other tag only resets stiffness to 1. With no contact, all
 * effects stop and brake torque rises.
 */
using UnityEngine;

public class WheelScript : MonoBehaviour
{
	private Skidmarks skiddy;

	private WheelCollider _wheel;

	private ParticleSystem _particles;

	private AudioSource _audio;

	public float offroadStiffness = 0.5f;

	/// <summary>
	/// Index of the previous skid mark, used to join segments; -1 starts a new chain.
	/// </summary>
	private int lastSkid = -1;

	private void Awake()
	{
		this.skiddy = GameObject.Find("Skidmarks").GetComponent<Skidmarks>();
		this._wheel = base.GetComponent<WheelCollider>();
		this._particles = base.GetComponentInChildren<ParticleSystem>();
		this._audio = base.GetComponent<AudioSource>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private bool CheckSkidding(WheelHit hit)
	{
		// Both slips are tested against the extremumSlip of the forward friction curve.
		return Mathf.Abs(hit.forwardSlip) > this._wheel.forwardFriction.extremumSlip || Mathf.Abs(hit.sidewaysSlip) > this._wheel.forwardFriction.extremumSlip;
	}

	private int CreateSkid(WheelHit hit)
	{
		// The mark is placed 0.1 ahead along the wheel's forward direction.
		return this.skiddy.AddSkidMark(hit.point + hit.forwardDir * 0.1f, hit.normal, 1f, this.lastSkid);
	}

	private void FixedUpdate()
	{
		WheelHit wheelHit;
		if (this._wheel.GetGroundHit(out wheelHit))
		{
			bool skidding = this.CheckSkidding(wheelHit);
			float frictionStiffness = 1f;
			if (wheelHit.collider.gameObject.CompareTag("Ground"))
			{
				frictionStiffness = this.offroadStiffness;
				this._particles.Stop();
				this._audio.Stop();
				if (skidding)
				{
					this.lastSkid = this.CreateSkid(wheelHit);
				}
				else
				{
					this.lastSkid = -1;
				}
			}
			else if (wheelHit.collider.gameObject.CompareTag("Road"))
			{
				if (skidding)
				{
					if (this._particles.isStopped)
					{
						this._particles.Play();
					}
					if (!this._audio.isPlaying)
					{
						this._audio.PlayDelayed(0.1f);
					}
					this.lastSkid = this.CreateSkid(wheelHit);
				}
				else
				{
					this._particles.Stop();
					this._audio.Stop();
					this.lastSkid = -1;
				}
			}
			this._wheel.SetFrictionStiffness(frictionStiffness);
		}
		else
		{
			this._particles.Stop();
			this._audio.Stop();
			this.lastSkid = -1;
			// Grows by 100 on every step the wheel is in the air; this method never lowers it.
			this._wheel.brakeTorque += 100f;
		}
	}
}
