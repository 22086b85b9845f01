/*
 * Render-panel state used while physics is recorded for video. Start saves the panel's physics
 * state, present interval and effect switch, then installs continuous physics, immediate
 * presentation and no effects; End puts the saved values back. Each Update seeks bones, camera,
 * lights and project to the given frame and has the models record physics under a counter that
 * starts at zero. Mouse input is ignored while this state is active.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	/// <summary>
	/// ビデオ記録時専用の物理演算処理stateクラス
	/// </summary>
	class RenderPanelRecordingPhysicsState : RenderPanelState
	{
		protected PhysicsState oldPhysicsState;	//元のphysicsState

		protected bool oldEffectEnable;			//元のエフェクトの有効・無効状態
		protected PresentInterval oldInterval;	//元のリフレッシュレート同期設定

		protected int frameindex = 0;			//現在のフレーム番号
		/// <summary>
		/// When null or empty, every model records; otherwise only the active model records, with
		/// this list passed through.
		/// </summary>
		protected Dictionary<int, int> selectedBonesList;

		/// <summary>
		/// 新規インスタンス構築時処理
		/// </summary>
		/// <param name="_selectedBonesList">記録対象のボーン一覧</param>
		public RenderPanelRecordingPhysicsState( Dictionary<int, int> _selectedBonesList )
		{
			selectedBonesList = _selectedBonesList;
		}

		/// <summary>
		/// この状態へ遷移するときの処理
		/// </summary>
		/// <param name="renderpanel">ステートを管理するパネル</param>
		public override void Start( RenderPanel renderpanel )
		{
			this.oldPhysicsState = renderpanel.PhysicsState;	//現在のステートをBackUpしておく
			renderpanel.ChangePhysicsState( new AlwaysPhysicsState() );	//これから処理するステートを設定する

			//描画処理のリフレッシュレート同期設定をOFFにする
			if ( (int)RenderPanel.pp.PresentationInterval != (int)PresentInterval.Immediate )
			{
				// The old interval is saved only when it is changed, so End knows whether there is
				// anything to restore.
				this.oldInterval = RenderPanel.pp.PresentationInterval;
				renderpanel.ChangePresentInterval( PresentInterval.Immediate );
			}
			else
				this.oldInterval = PresentInterval.Immediate;

			//エフェクトの描画を抑止
			this.oldEffectEnable = renderpanel.EnableEffects;
			renderpanel.EnableEffects = false;

			// Resetting the counter makes every recording start at index 0.
			this.frameindex = 0;

			// This static flag is set here and is not reset by End.
			MikuMikuMoving.MotionSequence.EnableSpline = true; 
		}

		/// <summary>
		/// この状態から離脱するときの処理
		/// </summary>
		/// <param name="renderpanel">ステートを管理するパネル</param>
		public override void End( RenderPanel renderpanel )
		{
			//処理を終了する。元の設定を戻す。
			renderpanel.ChangePhysicsState( this.oldPhysicsState );

			//設定が変更されていたなら、リフレッシュレート同期設定を戻す
			if ( (int)this.oldInterval != (int)PresentInterval.Immediate )
				renderpanel.ChangePresentInterval( this.oldInterval );

			//エフェクト描画設定を戻す
			renderpanel.EnableEffects = this.oldEffectEnable;
		}

		/// <summary>
		/// 滞在状態での更新処理
		/// </summary>
		/// <param name="renderpanel">ステートを管理するパネル</param>
		/// <param name="motionElapsedTime">この処理のフレーム経過時間</param>
		/// <param name="physicsElapsedTime">物理演算フレームを進めるのに使用した時間</param>
		/// <param name="current">設定する現在のフレーム</param>
		public override void Update( RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current )
		{
			// Bones are updated first, then camera, lights and project are moved to the same frame
			// before recording, so the recorded pose belongs to that frame.
			renderpanel.UpdateModelBones_Absolute( current, motionElapsedTime, physicsElapsedTime );
			renderpanel.CameraObject.Seek( current );
			foreach ( LightObject light in renderpanel.lightlist )
				light.Seek( current );
			renderpanel.projectObject.Seek( current );
			this.FollowCamera( renderpanel, current );

			if (selectedBonesList == null || selectedBonesList.Count == 0)
			{
				for (int i = 0; i < renderpanel.modellist.Count; i++)
				{
					// The frame value is truncated to a whole number for recording.
					renderpanel.modellist[i].RecordPhysics((long)current, this.frameindex, selectedBonesList);
				}
			}
			else
			{
				renderpanel.activeModel.RecordPhysics((long)current, this.frameindex, selectedBonesList);
			}

			// The index counts Update calls since Start, independent of the frame value passed in.
			this.frameindex++;
		}

		/// <summary>
		/// 滞在状態での物理演算処理
		/// </summary>
		/// <param name="renderpanel">ステートを管理するパネル</param>
		/// <param name="physicsElapsedTime">物理演算で進めるフレーム時間</param>
		public override void UpdatePhysics( RenderPanel renderpanel, float physicsElapsedTime )
		{
			// Physics is advanced by the panel's current physics state, which Start replaced with
			// the always-running one.
			renderpanel.PhysicsState.PlayingUpdate( renderpanel, physicsElapsedTime );
		}


		/// <summary>
		/// 滞在状態での描画処理
		/// </summary>
		/// <param name="renderpanel">ステートを管理するパネル</param>
		/// <param name="device">描画に使用するデバイス</param>
		public override void Render( RenderPanel renderpanel, Device device )
		{
			device.BeginScene();
			device.Clear( ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0 );

			this.RenderBase( renderpanel, device );

			device.EndScene();
		}

		/// <summary>
		/// 滞在状態での描画面提示処理
		/// </summary>
		/// <param name="renderpanel">ステート管理を行うパネル</param>
		/// <param name="device">描画に使用したデバイス</param>
		/// <param name="forceImmidiate">強制的に直接描画するなら true</param>
		public override void Present( RenderPanel renderpanel, Device device, bool forceImmidiate )
		{
			// DoNotWait, together with the immediate interval set in Start, stops presentation
			// from waiting on the display.
			device.Present( SlimDX.Direct3D9.Present.DoNotWait );
		}


		#region ◆入力処理メソッド
		/// <summary>
		/// The mouse handlers are empty so input cannot change the scene during recording.
		/// </summary>
		public override void MouseDown( RenderPanel renderpanel, MouseEventArgs e )
		{
		}
		public override void MouseMove( RenderPanel renderpanel, MouseEventArgs e )
		{
		}
		public override void MouseUp( RenderPanel renderpanel, MouseEventArgs e )
		{
		}
		public override void MouseEnter( RenderPanel renderpanel, EventArgs e )
		{
		}
		public override void MouseWheel( RenderPanel renderpanel, MouseEventArgs e )
		{
		}
		public override void MouseDoubleClick( RenderPanel renderpanel, MouseEventArgs e )
		{
		}
		#endregion
	}
}
