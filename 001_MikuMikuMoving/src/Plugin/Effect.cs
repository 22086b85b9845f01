/*
 * Represents one object of the scene to plugins, identified by its ID in Controller.ObjectList.
 * Motion access is delegated to fresh MotionLayer and Bone helpers, and frame listings to fresh
 * collection objects, built with this ID on each property call. Column insert and remove go
 * straight to SystemController with the object looked up by ID. The class holds no per-object
 * state beyond the controller and the ID, so every result reflects the controller's current data.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// 3D物のクラスです
    /// </summary>
    public class Effect : MikuMikuPlugin.Effect
    {
        /// <summary>
        /// All lookups go through this controller by ID, so nothing about the object is cached.
        /// </summary>
        internal SystemController Controller;

        /// <summary>
        /// モデルのGUIDを取得します。(詳しくは <see cref="System.Guid">System.Guid</see> クラス)
        /// </summary>
        public Guid GUID
        {
            // Read from the object at ID on every access; an invalid ID throws from the list
            // indexer.
            get { return Controller.ObjectList[ID].GUID; }
        }

        /// <summary>
        /// ID番号を取得します
        /// </summary>
        public int ID { get; protected set; }

        /// <summary>
        /// Stores the controller and ID only; validity of the ID is first tested when a property is
        /// used.
        /// </summary>
        internal Effect(SystemController _controller, int _id)
        {
            Controller = _controller;
            ID = _id;
        }

        /// <summary>
        /// 中心ボーンのモーションを取得します。
        /// </summary>
        public MikuMikuPlugin.MotionData CurrentMotion
        {
            get
            {
                // A new MotionLayer is created with the same arguments on each get and set, so
                // nothing is carried between calls.
                Plugin.MotionLayer _bone = new MotionLayer(Controller, ID, 0, 0);
                return _bone.CurrentLocalMotion;
            }
            set
            {
                Plugin.MotionLayer _bone = new MotionLayer(Controller, ID, 0, 0);
                _bone.CurrentLocalMotion = value;
            }
        }

        /// <summary>
        /// 中心ボーンのローカルモーションを取得します。
        /// </summary>
        public MikuMikuPlugin.MotionData CurrentLocalMotion
        {
            // A throwaway Bone helper is built for each read or write, as in CurrentMotion.
            get { return new Plugin.Bone(Controller, ID, 0).CurrentLocalMotion; }
            set { new Plugin.Bone(Controller, ID, 0).CurrentLocalMotion = value; }
        }

        /// <summary>
        /// モーションの現在のフレームコレクションを取得します。
        /// </summary>
        public MikuMikuPlugin.MotionFrameCollection Frames
        {
            // Returns a new collection object on each access, so two reads give two distinct
            // instances over the same data.
            get { return new MotionFrameCollection(Controller, ID, 0, 0); }
        }

        /// <summary>
        /// モーションの選択中のフレームコレクションを取得します。
        /// </summary>
        public MikuMikuPlugin.SelectedMotionFrameCollection SelectedFrames
        {
            get { return new SelectedMotionFrameCollection(Controller, ID, 0, 0); }
        }

        /// <summary>
        /// MMMの編集指定列にあわせて、指定フレームを追加します。
        /// </summary>
        /// <param name="frameposition">フレーム位置(フレーム番号です)</param>
        /// <param name="columnType">増減をAllまたは、SingleKeyFrameで指定します</param>
        public void InsertColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            // The plugin enum is cast to the internal EditColumnType by numeric value, so the two
            // enums must keep matching underlying values for Single and All to map correctly.
            Controller.InsertColumn(Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
        }

        /// <summary>
        /// MMMの編集指定列にあわせて、指定フレームを削除します。
        /// </summary>
        /// <param name="frameposition">フレーム位置(フレーム番号です)</param>
        /// <param name="columnType">増減をAllまたは、SingleKeyFrameで指定します</param>
        public void RemoveColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            Controller.RemoveColumn(Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
        }
    }
}
