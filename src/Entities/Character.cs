/*
 * Drives the player ball: its forward speed, spin, landing and jumping reactions, pickups, a burn
 * effect during long flights, and the fall check that ends a run. Trigger handlers react to
 * plates, the finish plate, trampolines, boosts and coins and feed Counter and the mission
 * controller. UpdateGame applies the resulting velocity and checks for a fall. OnGround is the
 * hub: landing stops the burn and starts a looping streak effect, while takeoff starts the flight
 * timer that leads to StartBurn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Dorletra;
using Dorletra.Application.Utils;
using Dorletra.Audio;

namespace Dorletra.Application.Entities
{
	public class Character : Ball
	{
		//音乐
		[Serializable]
		public struct AudioSources 
		{ 
			public AudioSource boost;
			public AudioSource plate;
			public AudioSource trampoline;
		}

		[Serializable]
		public struct AudioSourcesStates 
		{ 
			public State coin; 
		}

		public enum EffType
		{
			NONE,
			LIGHT,
			FIRE,
			TELEPORT,
			SHUI,
			SNOW,
			EffCount
		}

		[Header("Audio sources references")]
		public AudioSources audioSources;
		public AudioSourcesStates audioSourcesStates;

		[Header("Character references")]
		public Node content;
		public Node decoration;
		public ParticleSystem fireParticles;
		public ParticleSystem linghtParticles;
		public ParticleSystem teleParticles;
		public ParticleSystem shuiParticles;
		public ParticleSystem snowParticles;
		public ParticleSystem teleFollowParticles;
		public ParticleSystem teleHitParticles;
		public TrailRenderer trail1;
		public TrailRenderer trail2;
		public DorletraChainLightning uvLight1;
		public DorletraChainLightning uvLight2;
		public DorletraChainLightning uvLight3;
		
		[Header("Character settings")]
		public double rotationDecreaseFactor;
		public double speedDecreaseFactor;
		public double speedStart;
		public double speedMin;

		protected double speed;
		protected double rotation;
		/// <summary>
		/// Trampoline blend: set to 1 on a trampoline and lowered by 0.01 per UpdateGame, it adds
		/// up to 80 of forward velocity and a small extra downward pull.
		/// </summary>
		protected double trampoline;
		protected bool ground;
		protected bool boost;
		private bool hasEnd;

		// Burn related
		private bool hasBurn;
		/// <summary>
		/// 0 while grounded; set to 1 on takeoff and raised each unpaused frame, so the burn starts
		/// on the frame it passes 70.
		/// </summary>
		private int flyTime;
		/// <summary>
		/// Effect particles picked by UpdateTexture; null when the current ball has no effect, and
		/// follow and hit are set only for the teleport effect.
		/// </summary>
		private ParticleSystem followParticles;
		private ParticleSystem flyParticles;
		private ParticleSystem hitParticles;
		private EffType effType;
		private int[] lightIds = new int[] { 2003, 2010, 2018, 4001, 4010, 5001, 5011 };
		private int[] fireIds = new int[] { 2005, 2015, 2022, 4002, 4009, 5002 };
		private int[] teleIds = new int[] { 2006, 2011, 2012, 2017, 2023, 4004, 5004 };
		private int[] waterIds = new int[] { 2004, 2008, 2013, 4003, 5008, 5012 };
		private int[] snowIds = new int[] { 1005};
		
		/// <summary>
		/// Set by OnCreate so OnGame can tell whether Create actually ran it.
		/// </summary>
		private bool hasCreate;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			
			hasCreate = true;
			
			// References are dropped before UpdateTexture so its cleanup step touches nothing and
			// only the new ball's effects are tracked.
			followParticles = null;
			flyParticles = null;
			hitParticles = null;
			
			effType = EffType.NONE;

			hasEnd = false;
			flyTime = 0;

			GetComponents().rigidBody.isKinematic = false;
			ground = false;
			boost = true;
			hasBurn = false;
			trampoline = 0;
			rotation = 0;
			speed = 0;
			SetScale(1);
			SetPosition(0, 0, 0);
			SetRotation(0, 0, 0);
			
			UpdateTexture();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Effect dispose
			if (flyParticles != null) 
			{
				flyParticles.Stop();
				flyParticles.gameObject.SetActive(false);
			}

			if (followParticles != null) 
			{
				followParticles.Stop();
				followParticles.gameObject.SetActive(false);
			}
			
			if (hitParticles != null) 
			{
				hitParticles.Stop();
				hitParticles.gameObject.SetActive(false);
			}
		}
		
		protected override void OnCollisionStayWithPlate(Collision collision, Plate plate)
		{
			base.OnCollisionStayWithPlate(collision, plate);	
		}
		protected override void OnCollisionEnterWithPlate(Collision collision, Plate plate)
		{
			base.OnCollisionEnterWithPlate(collision, plate);
		}
		protected override void OnCollisionExitWithPlate(Collision collision, Plate plate)
		{
			base.OnCollisionExitWithPlate(collision, plate);
		}
		protected override void OnCollisionEnterWithTrampoline(Collision collision, Trampoline trampoline)
		{
			base.OnCollisionEnterWithTrampoline(collision, trampoline);
		}
		protected override void OnCollisionExitWithTrampoline(Collision collision, Trampoline trampoline)
		{
			base.OnCollisionExitWithTrampoline(collision, trampoline);
		}
		
		/// <summary>
		/// Each coin is destroyed at once, adds one currency and one mission coin, and plays the
		/// coin sound.
		/// </summary>
		protected override void OnTriggerEnterWithCoin(Collider collider, Coin coin)
		{
			base.OnTriggerEnterWithCoin(collider, coin);
			coin.Destroy();
			controller.counter.OnCurrency();
			controller.controllers.mission.OnCurrency();
			Sound.Play(coin.audioSources.coin, 1, audioSourcesStates.coin.Update(0.02));
		}
		protected override void OnTriggerExitWithCoin(Collider collider, Coin coin)
		{
			base.OnTriggerExitWithCoin(collider, coin);
		}
		
		protected override void OnTriggerEnterWithPlate(Collider collider, Plate plate)
		{
			base.OnTriggerEnterWithPlate(collider, plate);
			// Bounds are the plate's half width (3 units per unit of X scale) trimmed by 0.1: a
			// plate at x 0 with scale 2 gives -5.9 and 5.9. Landing between them leaves vertical
			// velocity alone; landing outside sets it to 10.
			float x = this.transform.position.x;
			double right = plate.transform.position.x + 0.1 - 6 * plate.GetScaleX() / 2;
			double left = plate.transform.position.x - 0.1 + 6 * plate.GetScaleX() / 2;
			if (x > right && x < left)
			{
				
			}
			else
			{
				SetVelocityY(10);
			}
			// The ball adopts the plate's speed, tweens on live plates sharing this plate's index
			// are stopped, and the time counter is cashed.
			speed = plate.GetSpeed();
			OnGround(true);

			foreach (Plate plateParticle in controller.elements.plate.GetElements())
			{
				if (plateParticle.states.create && plateParticle.GetIndex() == plate.GetIndex())
				{
					plateParticle.StopTweens();
				}
				
			}
			
			controller.counter.OnTimeFinish();
			
			Sound.Play(audioSources.plate);
		}
		/// <summary>
		/// Every contact sets a downward velocity and grounds the ball, but only the first runs the
		/// ending: physics goes kinematic, the ball glides 60 down and 100 forward over one second,
		/// and after 0.6 seconds the finish plates are cleared and GAMEWIN begins.
		/// </summary>
		protected override void OnTriggerEnterWithFinishPlate(Collider collider, FinishPlate plate)
		{
			base.OnTriggerEnterWithFinishPlate(collider, plate);
			SetVelocityY(-10);

			speed = 0;
			OnGround(true);
			if (!hasEnd)
			{
				hasEnd = true;
				GetComponents().rigidBody.isKinematic = true;
				var position = GetPosition();
				Move(1, position.x, position.y - 60.0, position.z + 100).SetEase(Ease.InSine);

				foreach (Plate plateParticle in controller.elements.plate.GetElements())
				{
					if (plateParticle.states.create && plateParticle.GetIndex() == plate.GetIndex())
					{
						plateParticle.StopTweens();
					}
				
				}
			
				controller.counter.OnTimeFinish();
			
				Sound.Play(audioSources.plate);
				
				this.Sequence(
					Delay(0.6f),
					Finish( delegate () 
						{
							controller.elements.finishPlate.Clear();
							controller.ChangeState(Controller.State.GAMEWIN);
						}));
			}
		}
		protected override void OnTriggerExitWithPlate(Collider collider, Plate plate)
		{
			base.OnTriggerExitWithPlate(collider, plate);
			OnGround(false);	
		}
		protected override void OnTriggerExitWithFinishPlate(Collider collider, FinishPlate plate)
		{
			base.OnTriggerExitWithFinishPlate(collider, plate);
			OnGround(false);	
		}
		protected override void OnTriggerEnterWithTrampoline(Collider collider, Trampoline trampoline)
		{
			base.OnTriggerEnterWithTrampoline(collider, trampoline);
			OnGround(false);
			// Vertical velocity gains speed squared over 100: speed 20 with the boost flag becomes
			// 30, adding 9. Forward speed is then zeroed because UpdateGame takes forward motion
			// from the blend, which starts at 80. The camera widens only if no boost zoom runs.
			if (boost)
			{
				speed += 10;
			}
			SetVelocity(GetVelocityX(), GetVelocityY() + Math.Pow(speed, 2) / 100, GetVelocityZ());
			this.trampoline = 1;
			speed = 0;
			
			if (controller.cameras.main.GetTween("animation.boost") == null)
			{
				controller.cameras.main.Sequence(
					controller.cameras.main.Field(0.30, 70).SetEase(Ease.InSine),
					controller.cameras.main.Field(2, 60).SetEase(Ease.InOutSine),
					controller.cameras.main.Name("animation.trampoline")
				);
			}
			
			controller.counter.OnTimeStart();
			
			controller.controllers.mission.OnJump();
			
			Sound.Play(audioSources.trampoline);
		}
		protected override void OnTriggerEnterWithBoost(Collider collider, Boost boost)
		{
			base.OnTriggerEnterWithBoost(collider, boost);
			// Adds 20 speed and sets the boost flag; the zoom is named animation.boost so
			// trampoline contacts leave it running.
			speed += 20;
			this.boost = true;
			controller.cameras.main.StopTweens();
			controller.cameras.main.Sequence(
				controller.cameras.main.Field(0.30, 80).SetEase(Ease.InSine),
				controller.cameras.main.Field(5, 60).SetEase(Ease.InOutSine),
				controller.cameras.main.Name("animation.boost")
			);
			
			controller.controllers.mission.OnBoost();
			
			Sound.Play(audioSources.boost);
		}
		protected override void OnTriggerExitWithTrampoline(Collider collider, Trampoline trampoline)
		{
			base.OnTriggerExitWithTrampoline(collider, trampoline);
		}
		protected override void OnTriggerExitWithBoost(Collider collider, Boost boost)
		{
			base.OnTriggerExitWithBoost(collider, boost);
		}
		protected override void OnTriggerStayWithBoost(Collider collider, Boost boost)
		{
			base.OnTriggerStayWithBoost(collider, boost);
		}

		protected virtual void OnGround(bool ground)
		{
			// Every ground change ends any burn and resets the flight timer through StopFlyBurn.
			this.ground = ground;
			StopFlyBurn();
			if (this.ground)
			{
				// Landing clears the boost flag, so the next trampoline gets the bonus only after
				// another boost pad.
				boost = false;
				//顿一顿
				Vibration.Vibrate(Vibration.Style.Light);
				//喇叭
				if (!decoration.states.create)
				{
					decoration.Create(true);
					decoration.SetScale(0.2f);
					decoration.SetFade(1);
					decoration.Spawn( decoration.Sequence( decoration.Scale(0.13, 2) ), decoration.Sequence( decoration.Fade(0.13, 0.1f), decoration.Finish(delegate () { decoration.Destroy(); })));
				}
				//粒子
				this.Sequence(this.Delay(0.05f),
					Finish(delegate () 
				     {
						// Runs every 0.05 seconds in a repeating sequence; this local decoration
						// is a pooled streak, not the field. It is attached to content, pointed
						// along its direction (direction (0, -1) gives -90 + 90 = 0 degrees),
						// moved 10 units over one second and destroyed.
						var decoration = controller.elements.characterDecoration3.Create() as CharacterDecoration3;

						double speed = 10;
						var direction = new Vector3(Math.Random(-0.25, 0.25), -1, 0);
						
						decoration.SetParent(content);
						decoration.element.StopTweens();
						decoration.element.SetScale(0.5, Math.Random(1.0, 3.0), 1);
						decoration.element.SetPosition(0, 0, 0.5f);
						decoration.element.SetRotation(0f, 0F, Math.Rad2Deg(Math.Atan2(direction.y, direction.x)) + 90);
						
						decoration.element.Sequence(
							decoration.element.MoveBy(1, speed * direction.x, speed * direction.y, speed * direction.z),
							decoration.element.Finish(delegate() { decoration.Destroy(); })
						);
						
					}),
					Name("animation"),
					Loops()
				);

				if (controller.cameras.main.GetTween("animation.boost") != null)
				{
					controller.cameras.main.GetTween("animation.boost").timeScale = 10f;
				}

				if (controller.cameras.main.GetTween("animation.trampoline") != null)
				{
					controller.cameras.main.GetTween("animation.trampoline").timeScale = 10f;
				}
			} else 
			{
				// Takeoff starts the flight timer and stops the landing streak loop.
				flyTime = 1;
				this.StopTween("animation");
			}
		}

		public virtual void OnMenu()
		{
			
		}
		
		public virtual void OnReady()
		{
			this.Create();
			SetSimulate(false);
		}
		
		public virtual void OnGame()
		{
			// hasCreate stays false when Create does not run OnCreate; the ball is then destroyed
			// and OnCreate called directly, so every run starts from reset state.
			this.hasCreate = false;
			this.Create();
			
			if(!hasCreate) {
				this.Destroy();
				OnCreate();
			}
			
			SetSimulate();
			speed = speedStart;
			rotation = 20;
			controller.cameras.main.Sequence(
				controller.cameras.main.Field(1.5, 60).SetEase(Ease.OutSine)
			);
		}
		
		public virtual void OnLose()
		{
			this.Sequence(
				Scale(0.1f, 0),
				Finish( delegate () 
					{
						Destroy();
					}));
		}
		
		public virtual bool GetBoost()
		{
			return boost;
		}
		
		protected virtual void UpdateTexture()
		{
			// Old effects are stopped and hidden before the new ball's effect is chosen; teleport
			// also enables follow and hit particles and plays the follow particles at once, while
			// the others set only fly particles.
			SetTexture("Balls/" + controller.environment.index.ball);

			// Effect dispose
			if (flyParticles != null) 
			{
				flyParticles.Stop();
				flyParticles.gameObject.SetActive(false);
			}

			if (followParticles != null) 
			{
				followParticles.Stop();
				followParticles.gameObject.SetActive(false);
			}
			
			if (hitParticles != null) 
			{
				hitParticles.Stop();
				hitParticles.gameObject.SetActive(false);
			}

			// Light
			bool eff = false;
			foreach (int id in lightIds) 
			{
				if (id == controller.environment.index.ball) 
				{
					// Burn
					effType = EffType.LIGHT;
					flyParticles = linghtParticles;
					flyParticles.gameObject.SetActive(true);
					eff = true;
					break;
				}
			}

			if (!eff) 
			{
				foreach (int id in fireIds) 
				{
					if (id == controller.environment.index.ball) 
					{
						// Burn
						effType = EffType.FIRE;
						flyParticles = fireParticles;
						flyParticles.gameObject.SetActive(true);
						eff = true;
						break;
					}
				}
			}

			if (!eff) 
			{
				foreach (int id in teleIds) 
				{
					if (id == controller.environment.index.ball) 
					{
						// Burn
						effType = EffType.TELEPORT;
						flyParticles = teleParticles;
						flyParticles.gameObject.SetActive(true);
						followParticles = teleFollowParticles;
						followParticles.gameObject.SetActive(true);
						hitParticles = teleHitParticles;
						hitParticles.gameObject.SetActive(true);
						followParticles.Play(true);
						eff = true;
						break;
					}
				}
			}

			if (!eff) 
			{
				foreach (int id in waterIds) 
				{
					if (id == controller.environment.index.ball) 
					{
						// Burn
						effType = EffType.SHUI;
						flyParticles = shuiParticles;
						flyParticles.gameObject.SetActive(true);
						eff = true;
						break;
					}
				}
			}

			if (!eff) 
			{
				foreach (int id in snowIds) 
				{
					if (id == controller.environment.index.ball) 
					{
						// Burn
						effType = EffType.SNOW;
						flyParticles = snowParticles;
						flyParticles.gameObject.SetActive(true);
						eff = true;
						break;
					}
				}
			}
		}
		
		public virtual void UpdateGame()
		{
			// Right after a trampoline the blend is 1 and speed is 0, so forward velocity is 80;
			// 50 ticks later the blend adds 40 to the current speed.
			SetVelocity(GetVelocityX(), GetVelocityY() + Math.Lerp(0, -0.01, trampoline), speed + Math.Lerp(0, 80, trampoline));
			trampoline -= 0.01;
			if (ground)
			{
				// Grounded spin follows forward velocity (z 40 gives 20 degrees a frame); in the
				// air speed decays toward speedMin.
				rotation = GetVelocityZ() / 2;
			} else
			{
				speed = Math.Max(speedMin, speed - speedDecreaseFactor);
			}
			
			//判断平台
			//1. 找出最高的平台
			float minData = this.transform.position.y;
			// Each live plate is checked by the ball's z: within 12 past its start it sets
			// minData, otherwise within 12 before it sets maxData, both to plate y minus 60. The
			// last match wins; unmatched values stay at the ball's y.
			float maxData = this.transform.position.y;
			foreach (Plate plate in controller.elements.plate.GetElements())
			{
				if (plate.states.create)
				{
					if (this.transform.position.z > plate.transform.position.z) {
						if (this.transform.position.z < plate.transform.position.z + 12f) {
							minData = plate.transform.position.y - 60;
							continue;
						}
					}
					
					if (this.transform.position.z > plate.transform.position.z - 12f) {
						if (this.transform.position.z < plate.transform.position.z + 12f) {
							maxData = plate.transform.position.y - 60;
						}
					}
				}
			}
			
			//2. 检查是否掉落了
			float maxY = (minData + maxData) / 2;
			// The loss line is their average. With only minData set from a plate at y 0, the line
			// is (-60 + y) / 2, so the run ends once y drops below -60; with no plate in range it
			// never triggers.
			if (this.transform.position.y < maxY)
			{
				controller.ChangeState(Controller.State.LOSE);
			}
		}
		
		protected virtual void UpdateRotation()
		{
			transform.RotateAround(transform.position, new Vector3(1, 0, 0), (float) Math.Max(0, rotation));
			rotation -= rotationDecreaseFactor;
		}
		
		protected virtual void UpdateContent()
		{
			content.SetPosition(transform.position.x, transform.position.y, transform.position.z); 
		}
		
		protected override void Update()
		{
			base.Update();
			if (!pause.state)
			{
				UpdateRotation();
				UpdateContent();
				if (flyTime > 0) 
				{
					flyTime++;
					if (flyTime > 70) 
					{
						StartBurn();
					}
				}
			}
		}

		public virtual void StartBurn() 
		{
			// Runs once per flight; balls without fly particles only set the flag, and the trails
			// are hidden while the effect plays.
			if (!hasBurn) 
			{
				hasBurn = true;
				
				if (flyParticles != null) 
				{
					flyParticles.Play();
					trail1.gameObject.SetActive(false);
					trail2.gameObject.SetActive(false);
				}
			}
		}

		public virtual void StopFlyBurn() 
		{
			flyTime = 0;
			if (hasBurn) 
			{
				// Ending a burn fires the three chain lightnings for the light effect, stops the
				// fly particles, plays hit particles where the ball has them, and brings back the
				// trails.
				if(effType == EffType.LIGHT)
                {
					uvLight1.StartLight(transform);
					uvLight2.StartLight(transform);
					uvLight3.StartLight(transform);
				}

				hasBurn = false;

				if (flyParticles != null) 
				{
					flyParticles.Stop();
				}
				
				if (hitParticles != null) 
				{
					hitParticles.Play(true);
				}
				
				trail1.gameObject.SetActive(true);
				trail2.gameObject.SetActive(true);
			}
		}
	}
}
