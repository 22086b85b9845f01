/*
 * Decides when physics is stepped. Each PhysicsState subclass takes the render panel and the
 * elapsed time, for idle frames in NormalUpdate and during playback in PlayingUpdate, and sets the
 * static RenderPanel.EnablePhysics flag. NoPhysicsState never steps, AlwaysPhysicsState steps in
 * both cases, and OnlyPlayingPhysicsState steps only during playback. Before each step the
 * project's gravity, optionally varied by Noise, is pushed to the physics context.
 */
using System;

namespace MikuMikuMoving
{
	abstract class PhysicsState
	{
		public abstract PhysicsType PhysicsType { get; }

		/// <summary>
		/// Time since the last noise resample, and the last random factor, which lies in [0,1) and
		/// is 0 until the first resample.
		/// </summary>
		protected float time;
		protected double noizedGravity;

		// 通常時
		public abstract void NormalUpdate(RenderPanel renderpanel, float physicsElapsedTime);

		// モーション再生中
		public abstract void PlayingUpdate(RenderPanel renderpanel, float physicsElapsedTime);

		// キーフレームを移動させたとき
		public abstract void UpdateWhenMoveKeyframe(RenderPanel renderpanel, ModelObject model);

		// 状態遷移時に呼ばれる関数
		public virtual void Start(RenderPanel renderpanel)
		{

		}

		// 状態遷移時に呼ばれる関数
		public virtual void End(RenderPanel renderpanel)
		{
		}

		/// <summary>
		/// Resamples the factor once more than 0.3 s has built up, and returns gravity scaled
		/// between 20% and 100%; gravity 9.8 with factor 0.5 gives 1.96 + 3.92 = 5.88.
		/// </summary>
		public float Noise(float elapsedTime, float gravity)
		{
			time += elapsedTime;
			if (time > 0.3)
			{
				Random rnd = new Random(Environment.TickCount);
				noizedGravity = rnd.NextDouble();
				time = 0;
			}

			return (float)(gravity * 0.2 + gravity * 0.8 * noizedGravity);
		}
	}

	class NoPhysicsState : PhysicsState
	{
		public override PhysicsType PhysicsType { get { return PhysicsType.None; } }

		public override void NormalUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 通常時は無効
			RenderPanel.EnablePhysics = false;
		}

		public override void PlayingUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 再生中なら無効にする
			RenderPanel.EnablePhysics = false;
		}

		public override void UpdateWhenMoveKeyframe(RenderPanel renderpanel, ModelObject model)
		{

		}
	}

	class AlwaysPhysicsState : PhysicsState
	{
		public override PhysicsType PhysicsType { get { return PhysicsType.Always; } }

		public override void NormalUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 常に演算
			float gravity;
			if (renderpanel.projectObject.propSequence.Propdata.Noise)
			{
				gravity = Noise(physicsElapsedTime, renderpanel.projectObject.propSequence.Propdata.Gravity);
			}
			else
			{
				gravity = renderpanel.projectObject.propSequence.Propdata.Gravity;
			}

			// Gravity is set before stepping so the step uses this frame's value.
			renderpanel.physics.SetGravity(gravity, renderpanel.projectObject.propSequence.Propdata.GravityVector);
			renderpanel.UpdatePhysics(physicsElapsedTime);
			RenderPanel.EnablePhysics = true;
		}

		public override void PlayingUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 常に演算
			float gravity;
			if (renderpanel.projectObject.propSequence.Propdata.Noise)
			{
				gravity = Noise(physicsElapsedTime, renderpanel.projectObject.propSequence.Propdata.Gravity);
			}
			else
			{
				gravity = renderpanel.projectObject.propSequence.Propdata.Gravity;
			}

			renderpanel.physics.SetGravity(gravity, renderpanel.projectObject.propSequence.Propdata.GravityVector);
			renderpanel.UpdatePhysics(physicsElapsedTime);
			RenderPanel.EnablePhysics = true;
		}

		/// <summary>
		/// Passes zero elapsed time after a keyframe move.
		/// </summary>
		public override void UpdateWhenMoveKeyframe(RenderPanel renderpanel, ModelObject model)
		{
			model.UpdateAfterPhysics(renderpanel.physics, 0f);
		}
	}

	class OnlyPlayingPhysicsState : PhysicsState
	{
		public override PhysicsType PhysicsType { get { return PhysicsType.PlayingOnly; } }

		/// <summary>
		/// Idle frames never step in this mode.
		/// </summary>
		public override void NormalUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 再生中以外は無効
			RenderPanel.EnablePhysics = false;
		}

		public override void PlayingUpdate(RenderPanel renderpanel, float physicsElapsedTime)
		{
			// 再生中のみ有効
			float gravity;
			if (renderpanel.projectObject.propSequence.Propdata.Noise)
			{
				gravity = Noise(physicsElapsedTime, renderpanel.projectObject.propSequence.Propdata.Gravity);
			}
			else
			{
				gravity = renderpanel.projectObject.propSequence.Propdata.Gravity;
			}

			renderpanel.physics.SetGravity(gravity, renderpanel.projectObject.propSequence.Propdata.GravityVector);
			renderpanel.UpdatePhysics(physicsElapsedTime);
			RenderPanel.EnablePhysics = true;
		}

		public override void UpdateWhenMoveKeyframe(RenderPanel renderpanel, ModelObject model)
		{

		}
	}
}
