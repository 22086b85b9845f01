using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// ボーン入力用マーカーの状態のクラス
    /// </summary>
    abstract class BoneMarkerControlStatus
    {
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="sprite"></param>
        public abstract void Render(BoneMarkerControl ctrl, cylelorSprite sprite);
        /// <summary>
        /// ラインの描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="line"></param>
        public abstract void RenderLine(BoneMarkerControl ctrl, Line line);
        /// <summary>
        /// 画像の更新
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="device"></param>
        public abstract void UpdateImage(BoneMarkerControl ctrl, SlimDX.Direct3D9.Device device);
        /// <summary>
        /// 子ボーンの位置の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public abstract void UpdateChildBonePosition(BoneMarkerControl ctrl);
        /// <summary>
        /// マウスがコントロール内に存在するか
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public abstract bool Contains(BoneMarkerControl ctrl, System.Drawing.Point location);
    }

    /// <summary>
    /// ボーン入力用マーカーの表示状態の状態のクラス
    /// </summary>
    class RenderBoneMarkerControlStatus : BoneMarkerControlStatus
    {
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="sprite"></param>
        public override void Render(BoneMarkerControl ctrl, cylelorSprite sprite)
        {
            // Visible bone: every call is passed to the control.
            ctrl.DoRender(sprite);
        }
        /// <summary>
        /// ラインの描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="line"></param>
        public override void RenderLine(BoneMarkerControl ctrl, Line line)
        {
            ctrl.DoRenderLine(line);
        }
        /// <summary>
        /// 画像の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateImage(BoneMarkerControl ctrl, SlimDX.Direct3D9.Device device)
        {
        }

        /// <summary>
        /// 子ボーンの位置の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateChildBonePosition(BoneMarkerControl ctrl)
        {
            ctrl.DoUpdateChildBonePosition();
        }
        /// <summary>
        /// マウスがコントロール内に存在するか
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool Contains(BoneMarkerControl ctrl, System.Drawing.Point location)
        {
            return ctrl.DoContains(location);
        }
    }

    /// <summary>
    /// 線を表示しないボーン入力用マーカーの表示状態の状態のクラス
    /// </summary>
    class NoLineRenderBoneMarkerControlStatus : BoneMarkerControlStatus
    {
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="sprite"></param>
        public override void Render(BoneMarkerControl ctrl, cylelorSprite sprite)
        {
            // Same as the visible state, except RenderLine does nothing.
            ctrl.DoRender(sprite);
        }
        /// <summary>
        /// ラインの描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="line"></param>
        public override void RenderLine(BoneMarkerControl ctrl, Line line)
        {
        }
        /// <summary>
        /// 画像の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateImage(BoneMarkerControl ctrl, SlimDX.Direct3D9.Device device)
        {
        }

        /// <summary>
        /// 子ボーンの位置の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateChildBonePosition(BoneMarkerControl ctrl)
        {
            // The line is still computed, so the state can be swapped without stale positions.
            ctrl.DoUpdateChildBonePosition();
        }
        /// <summary>
        /// マウスがコントロール内に存在するか
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool Contains(BoneMarkerControl ctrl, System.Drawing.Point location)
        {
            return ctrl.DoContains(location);
        }
    }

    /// <summary>
    /// ボーン入力用マーカーの非表示状態の状態のクラス
    /// </summary>
    class NoRenderBoneMarkerControlStatus : BoneMarkerControlStatus
    {
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="sprite"></param>
        public override void Render(BoneMarkerControl ctrl, cylelorSprite sprite)
        {
        }
        /// <summary>
        /// ラインの描画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="line"></param>
        public override void RenderLine(BoneMarkerControl ctrl, Line line)
        {
        }
        /// <summary>
        /// 画像の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateImage(BoneMarkerControl ctrl, SlimDX.Direct3D9.Device device)
        {
        }
        /// <summary>
        /// 子ボーンの位置の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public override void UpdateChildBonePosition(BoneMarkerControl ctrl)
        {
        }
        /// <summary>
        /// マウスがコントロール内に存在するか
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool Contains(BoneMarkerControl ctrl, System.Drawing.Point location)
        {
            // Hidden bones can never be hit, hovered or selected with the mouse.
            return false;
        }
    }
}
