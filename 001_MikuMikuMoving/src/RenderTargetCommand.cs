/*
 * Effect command that switches a Direct3D render target slot for a technique. Both run entry
 * points call one private Run, which records the chosen texture parameter in the technique's
 * per-slot list and binds either the parent surface or the texture's surface to the slot. A
 * surface wrapper built for a texture target is kept in a field until End releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	class RenderTargetCommand : MMECommand
	{
		public int TargetIndex { get; protected set; }
		public TextureParameter TexParam;
		protected bool IsNormalRenderTarget;
		protected MMESurface surface;

		public RenderTargetCommand( Device device, TextureParameter param, int _targetIndex )
			: base( device )
		{
			this.TexParam = param;
			this.TargetIndex = _targetIndex;
			// A target counts as normal when there is no texture parameter or it holds no texture.
			this.IsNormalRenderTarget = ( TexParam == null || TexParam.Texture == null );
		}

		public override MMESurface Run( IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface )
		{
			// Model, mesh and material arguments are ignored; only the technique and current
			// surface matter.
			return this.Run( technique, currentSurface );
		}
		public override MMESurface RunOffscreen( MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface )
		{
			return this.Run( technique, currentSurface );
		}

		private MMESurface Run( IMMECommandParent technique, MMESurface currentSurface )
		{
			// oldTex stays null for a normal target, and that null is what gets stored in the slot
			// list.
			TextureParameter oldTex = null;
			if ( TexParam != null )
			{
				oldTex = TexParam.GetTargetTexParam();
			}

			#region カレントリストのサイズが目的のインデックスを下回るならリストの拡張を行う
			// Pads the list so TargetIndex is a valid index; with count 1 and index 3, three
			// entries are added.
			while ( technique.CurrentRenderTarget.Count <= this.TargetIndex )
			{
				technique.CurrentRenderTarget.Add( oldTex );
			}
			#endregion
			technique.CurrentRenderTarget[ this.TargetIndex ] = oldTex;	//目的のインデックスを設定

			if ( this.TargetIndex == 0 )
			{
				//インデックス0 は常に親サーフェイス
				for ( int i = technique.RenderTargetIndex; i > 1; i-- )	//現在描画対象になっている「2以降」をnullに指定する これがないと、「2以降」がインデックス0よりも解像度が大きい場合エラーが起こる
					this.Device.SetRenderTarget( i, null );
			}
			else
			{
				//インデックス0以外
				if ( this.IsNormalRenderTarget)	
				{		
					//何も指定されていないなら、インデックスの描画対象を通常のサーフェイスにしてインデックスは変更しない
					this.Device.SetRenderTarget( this.TargetIndex, null );
					return currentSurface;		//サーフェイス情報はそのまま使用する
				}
				else									
						technique.RenderTargetIndex = this.TargetIndex;	//何か指定されているなら、描画対象インデックスに設定する
			}

			#region
			// Reached for slot 0, or for other slots only when a texture is given, because a
			// normal non-zero slot has already returned.
			if ( this.IsNormalRenderTarget)
			{
				//通常のサーフェイス
				this.Device.SetRenderTarget( this.TargetIndex, technique.ParentSurface.RenderTarget );
				if (technique.ParentSurface.RtTexParam != null )
					technique.CurrentRenderTarget[ this.TargetIndex ] = technique.ParentSurface.RtTexParam;	//テクスチャパラメータも設定する

				currentSurface.RenderTarget = technique.ParentSurface.RenderTarget;		//このコマンドでのカレントサーフェイスを設定して返す
				this.surface = null;
				return currentSurface;
			}
			else
			{
				//元のテクスチャを変更しないようにする
				this.surface = null;
				// If the texture is missing or disposed, no target is bound and the current
				// surface is returned unchanged.
				if ( oldTex.Texture != null && !oldTex.Texture.Disposed)
				{
					//描画先サーフェイス情報作成
					Surface targetSurface;
					if ( oldTex.IsTexture )
					{
						// Level 0 of the texture is fetched once and cached in the parameter for
						// later calls.
						if ( oldTex.Surface == null ||oldTex.Surface.Disposed )
							oldTex.Surface = oldTex.Texture.GetSurfaceLevel( 0 );

						targetSurface = oldTex.Surface;
						this.surface = new MMESurface( targetSurface, false, currentSurface.DepthStencil, currentSurface.NeedDsDispose, oldTex, currentSurface.DsTexParam );
					}
					else
					{
						// A parameter that is not a texture supplies its stored surface directly.
						targetSurface = oldTex.Surface;
						this.surface = new MMESurface( targetSurface, false, currentSurface.DepthStencil, currentSurface.NeedDsDispose, oldTex, currentSurface.DsTexParam );
					}

					//何かしら指定されているなら、描画対象をそれにする
					this.Device.SetRenderTarget( this.TargetIndex, targetSurface );
				}
			}
			#endregion

			// Returns the new wrapper when one was built, otherwise the surface passed in.
			return this.surface ?? currentSurface;
		}

		public override void End( IMMECommandParent technique )
		{
			// Only the wrapper from the last Run is released; the normal-target path leaves the
			// field null.
			if ( this.surface != null )
				this.surface.Release( false );	//途中生成したSurfaceを破棄する(もしあるなら)
		}
	}
}
