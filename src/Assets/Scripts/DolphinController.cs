/*
 * Drives the player dolphin. ProccessInput turns key state into an InputDataUpdate snapshot.
 * OnUpdate refreshes the environment manager, sets water-dependent physics, applies the snapshot
 * once through ReactToInput, and then drives animation and sonar effects. Applied snapshots are
 * flagged IsProccessed so the same press is not applied twice. Ability switches go through
 * AbilityCollection, whose change event updates the HUD.
 */
using System.Linq;
using Assets.Scripts.Rendering;
using Assets.Scripts.Scripts;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts
{
	public class DolphinController : FixedComponentBase
	{
		private InputDataUpdate lastUpdateInputData;

		public Rigidbody RigidBody { get; private set; }
		public Material Material { get; private set; }
		public Animator DolphinAnimator { get; private set; }
		public ParticleSystem SonarRings { get; private set; }
        public ParticleSystem SplashEffect { get; private set; }
		public bool IsSonarActive
		{
			get
			{
				return Input.GetKey(KeyCode.LeftShift);
			}
		}

        public bool IsUnderwater
        {
            get
            {
                return this.RigidBody.position.y <= 10;
            }
        }
		public Common.SonarAbilityCollection AbilityCollection { get; private set; }
		public EnviromentManager EnviromentManager { get; private set; }
		public HudManager HudManager { get; private set; }
		public float BalancingFactor { get; private set; }

        protected override void InjectDependencies()
        {
            this.EnviromentManager = new EnviromentManager();
			this.AbilityCollection = new Common.SonarAbilityCollection();
			HudManager = GameObject.Find("MainCanvas").GetComponent<HudManager>();

            this.RigidBody = this.GetComponent<Rigidbody>();
            // Lookups are by object name across the whole scene and give null when the object is
            // absent. Single throws unless the renderer has exactly one material.
            this.Material = this.GetGameObjectComponent<Renderer>("DolphinMeshObject").materials.Single();
			this.DolphinAnimator = this.GetComponent<Animator>();  
			this.SonarRings = this.GetGameObjectComponent<ParticleSystem>("SonarRings");
            this.SplashEffect = this.GetGameObjectComponent<ParticleSystem>("SplashEffect");
        }

		protected override void OnInit()
		{
			this.EnviromentManager.DolphinSubmerged += this.OnDolphinSubmerged;
			// Abilities are added in the order Vision, Activate, ShockWave, so index 0 selects
			// Vision. Adding them raises no change event.
			this.AbilityCollection.ActiveAbilityChanged += AbilityCollection_ActiveAbilityChanged;
			this.AbilityCollection.AllAbilities.Add(Common.SonarAbility.CreateVisionSkill());
			this.AbilityCollection.AllAbilities.Add(Common.SonarAbility.CreateActivateSkill());
			this.AbilityCollection.AllAbilities.Add(Common.SonarAbility.CreateShockWaveSkill());
		}

        private void OnDolphinSubmerged(object sender, DolphinSubmergedEventArgs e)
        {
            this.SplashEffect.Play();
        }

		protected override void OnUpdate()
        {
			// Sonar vision needs LeftShift held, read live rather than from the snapshot, and
			// Vision as the active ability.
			EnviromentManager.UseSonnarVision = IsSonarActive 
				&& AbilityCollection.ActiveAbility.Type == Common.SonarAbilityType.Vision;
            EnviromentManager.IsDolphinUnderwater = this.IsUnderwater;
			EnviromentManager.UpdateState();

			this.SetDolphinPhysicalProperties();
			this.ReactToInput();
			// Animation speed follows swimming speed underwater, so velocity 8 gives 2. Above
			// water it freezes at 0.
			if(this.IsUnderwater)
				DolphinAnimator.speed = RigidBody.velocity.magnitude*0.25f;
			else
				DolphinAnimator.speed = 0;
			
			if (this.IsSonarActive)
			{
				this.SonarRings.Play();
			}
			else
			{
				this.SonarRings.Stop();
			}
        }

		protected override void ProccessInput()
		{
			var data = new InputDataUpdate
				{
					IsProccessed = false,
					DeltaRotation = Quaternion.identity
				};
			var speedFactor = 3;

			// Each held key composes a 3 degree turn about a local axis. Opposing keys cancel the
			// rotation but still set RotationKeyPressed.
			if (Input.GetKey(KeyCode.Q))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (speedFactor, Vector3.forward);
				data.RotationKeyPressed = true;	
			}
			if (Input.GetKey(KeyCode.E))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (-speedFactor, Vector3.forward);
				data.RotationKeyPressed = true;	
			}
			if (Input.GetKey(KeyCode.LeftArrow))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (-speedFactor, Vector3.up);
				data.RotationKeyPressed = true;
			}
			if (Input.GetKey(KeyCode.UpArrow))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (speedFactor, Vector3.right);
				data.RotationKeyPressed = true;	
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (speedFactor, Vector3.up);
				data.RotationKeyPressed = true;	
			}
			if (Input.GetKey(KeyCode.DownArrow))
			{
				data.DeltaRotation *= Quaternion.AngleAxis (-speedFactor, Vector3.right);
				data.RotationKeyPressed = true;	
			}

			// GetKeyDown is true only on the frame the key went down, so these presses rely on the
			// carry-over below.
			if (Input.GetKeyDown (KeyCode.W))
			{
				data.TailTrustKeyPressed = true;
			}

			if (Input.GetKeyDown(KeyCode.F))
			{
				data.AbilitySwitchKeyPressed = true;
			}

			// A press that no fixed update has applied yet is carried into the new snapshot.
			if (this.lastUpdateInputData != null && !this.lastUpdateInputData.IsProccessed)
			{
				data.TailTrustKeyPressed |= this.lastUpdateInputData.TailTrustKeyPressed;
				data.AbilitySwitchKeyPressed |= this.lastUpdateInputData.AbilitySwitchKeyPressed;
			}
				
			// Replaces the previous snapshot. Only the newest rotation is kept, because rotation
			// is not carried over.
			this.lastUpdateInputData = data;
		}

		private void SetDolphinPhysicalProperties ()
		{
            // Sets the global gravity, which acts on every rigidbody in the scene, not only the
            // dolphin.
            Physics.gravity = this.IsUnderwater
                ? new Vector3(0, -0.5f, 0)
                : new Vector3(0, -10f, 0);

            this.RigidBody.drag = this.IsUnderwater ? 1.1f : 0.5f;
            this.Material.SetFloat("_Glossiness", this.IsUnderwater ? 0.1f : 0.8f);
		}

		private void ReactToInput()
		{
			if (this.lastUpdateInputData == null)
				return;

			if (!this.lastUpdateInputData.IsProccessed)
			{
				var finalRot = this.RigidBody.rotation;
				finalRot *= this.lastUpdateInputData.DeltaRotation;
				
				this.AutobalancePhin (this.lastUpdateInputData.RotationKeyPressed, finalRot);

				if(this.lastUpdateInputData.TailTrustKeyPressed)
				{
					// Thrust is added only at speeds up to 20. Its strength depends on whether the
					// camera, not the dolphin, is underwater.
					if (this.RigidBody.velocity.magnitude <= 20f)
					{
                        var force = this.EnviromentManager.IsCameraUnderwater ? 250 : 50;
						this.RigidBody.AddForce (this.transform.forward * force);
					}
				}

				if (this.lastUpdateInputData.AbilitySwitchKeyPressed)
				{
					// Wraps through the abilities and raises ActiveAbilityChanged, which updates
					// the HUD.
					this.AbilityCollection.ActiveAbilityIndex++;
				}
				
				this.lastUpdateInputData.IsProccessed = true;
			}
		}

		/// <summary>
		/// Without rotation input, blends toward an upright pose that keeps the current forward and
		/// uses world up if the dolphin's up points upward, else world down. BalancingFactor grows
		/// by 0.005 per call and is capped at 1, so the correction reaches full strength after 200
		/// calls. Because 1 stays below 1.005, it then keeps snapping upright. Any rotation input
		/// applies the turn directly and restarts the blend from 0.
		/// </summary>
		private void AutobalancePhin(bool rotationKeyProcessed, Quaternion finalRotation)
		{
			if (!rotationKeyProcessed && BalancingFactor < 1.005)
			{
                var balancedVertical = this.transform.up.y > 0 ? Vector3.up : Vector3.down;
				var rot = Quaternion.LookRotation(transform.forward, balancedVertical);
				RigidBody.MoveRotation(Quaternion.Lerp(finalRotation, rot, BalancingFactor));
				BalancingFactor += 0.005f;
				BalancingFactor = Mathf.Min(BalancingFactor, 1.0f);
			}
			else if (rotationKeyProcessed)
			{
				RigidBody.MoveRotation(finalRotation);
				BalancingFactor = 0;
			}
		}

		void AbilityCollection_ActiveAbilityChanged(object sender, Common.ActiveSonarAbilityChengedEventArgs e)
		{
			HudManager.SetSonarAbility(e.AbilityType);
		}
	}
}
