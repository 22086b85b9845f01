/*
 * Stores a filter's keyframed properties as a timeline object and builds 256-entry tone curves
 * from control points. FilterObject creates one sequence and uses it as the base sequence, as
 * CurrentSequence and as the typed propSequence, then seeds it with a default key at index 0.
 * PropertyObject<Type> sends the ModelObject editing, undo, copy and seek calls to
 * propSequence.propdatalist. Its rendering, physics and bone members are no-ops or return neutral
 * values. CreateCurve fits a polynomial through the points by building an augmented matrix, solves
 * it with GaussJordan, then samples the result and clamps it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SlimDX;


namespace MikuMikuMoving {
	class FilterObject : PropertyObject<FilterPropertyData> {
		/// <summary>
		/// The same sequence object is stored in sequence, CurrentSequence and propSequence, so
		/// calls through any of these fields reach one key list. The default FilterPropertyData
		/// added here is the key at index 0, which the removal methods reset instead of deleting.
		/// </summary>
		public FilterObject() {
			this.sequence = new FilterPropertySequence();
			this.CurrentSequence = this.sequence;

			this.propSequence = this.sequence as PropertySequence<FilterPropertyData>;
			this.propSequence.propdatalist.Add( new FilterPropertyData() );
		}

		//---Curve
		public static float[] CreateCurve( List<PointF> ControlPoints ) {
			//すべて0で初期化
			float[] curveValues = new float[ 256 ];

			// Both coordinates of every control point are doubled before fitting, so a point given
			// as (10, 20) is fitted as (20, 40).
			List<PointF> points = new List<PointF>( ControlPoints.Count );
			for ( int idx = 0; idx < ControlPoints.Count; idx++ ) {
				points.Add( new PointF( ControlPoints[ idx ].X * 2, ControlPoints[ idx ].Y * 2 ) );
			}

			// At least one control point is required: with none, nn is 0 and the index nn - 1
			// below is out of range.
			int nn = points.Count;
			// The matrix is indexed [column, row]. Columns 0 to nn-1 hold the coefficients of
			// x^(nn-1) down to x^0, and column nn holds the right-hand side, giving nn equations.
			double[ , ] matrix = new double[ nn + 1, nn ];

			// Row nn-1 is 0 … 0 1 | points[0].Y. It pins the constant term to the first point's Y,
			// so the curve passes through x = 0 at that height whatever that point's X is.
			for ( int col = 0; col < nn - 1; col++ ) {
				matrix[ col, nn - 1 ] = 0.0;
			}
			matrix[ nn - 1, nn - 1 ] = 1.0;

			matrix[ nn, nn - 1 ] = points[ 0 ].Y;
			// Each remaining row requires the polynomial to pass through points[row + 1].
			for ( int row = 0; row < nn - 1; row++ ) {
				for ( int col = 0; col < nn; col++ ) {
					matrix[ col, row ] = Math.Pow( points[ row + 1 ].X, nn - 1 - col );
				}
				matrix[ nn, row ] = points[ row + 1 ].Y;
			}

			// Example: the points (0,0) and (127.5,127.5) become (0,0) and (255,255). The rows are
			// c1 = 0 and 255·c0 + c1 = 255, which solve to c0 = 1 and c1 = 0, so every i maps to
			// itself. If the solve fails, the array stays all zeros.
			if ( GaussJordan( matrix, nn ) ) {
				for ( int i = 0; i < 256; i++ ) {
					double x1 = 0.0;
					for ( int j = 0; j < nn; j++ ) {
						// After GaussJordan, column nn holds the solved coefficient for each
						// power. Math.Pow(0, 0) is 1, so i = 0 picks up the constant term.
						x1 += Math.Pow( i, nn - 1 - j ) * matrix[ nn, j ];
					}

					// Samples are clamped to 0..255, since a polynomial can overshoot between or
					// beyond the points.
					if ( x1 < 0.0 ) {
						x1 = 0.0;
					} else if ( x1 > 255.0 ) {
						x1 = 255.0;
					}

					curveValues[ i ] = ( float )x1;
				}
			}

			return curveValues;
		}

		/// <summary>
		/// Reduces the augmented matrix in place, using the same [column, row] layout. On success,
		/// value[count, j] is the j-th unknown. No rows are exchanged, so an exactly zero diagonal
		/// pivot makes it return false with the matrix partly reduced.
		/// </summary>
		public static Boolean GaussJordan( double[ , ] value, int count ) {
			for ( int i = 0; i < count; i++ ) {
				double x1 = value[ i, i ];
				if ( x1 == 0.0 ) {
					return false;
				}

				// Columns left of i are already zero in row i, so normalising starts at column i.
				for ( int j = i; j <= count; j++ ) {
					value[ j, i ] = value[ j, i ] / x1;
				}

				// Subtracts a multiple of the pivot row from every other row, which clears column
				// i both above and below the pivot.
				for ( int j = 0; j < count; j++ ) {
					if ( j != i ) {
						double x2 = value[ i, j ];
						for ( int k = i; k <= count; k++ ) {
							value[ k, j ] -= x2 * value[ k, i ];
						}
					}
				}
			}

			return true;
		}

		public override String Name {
			get {
				return "フィルタ";
			}
		}

		public override String EnglishName {
			get {
				return "Filter";
			}
		}

		public override FrameItemType FrameItemType {
			get {
				return MikuMikuMoving.FrameItemType.FilterProperty;
			}
		}
	}

	/// <summary>
	/// Type here is the generic parameter, not System.Type. This constructor never assigns
	/// propSequence, so a subclass constructor must set it, because nearly every member reads it.
	/// </summary>
	abstract internal class PropertyObject<Type> : ModelObject where Type : PropertyData, new() {
		public PropertySequence<Type> propSequence;

		public abstract FrameItemType FrameItemType { get; }

		public Boolean Selected { get; set; }

		/// <summary>
		/// There is no model file, and the bone marker list is an empty array rather than null.
		/// </summary>
		public PropertyObject() {
			this.modelfile = null;
			this.Selected = false;
			this.bonemarkercontrols = new BoneMarkerControl[ 0 ];
		}

		//---MotionModel
		public override void SetFrameEventHandlers( FrameDataHandler addHandler, FrameDataHandler removeHandler ) {
			this.propSequence.AddFrameData += addHandler;
			this.propSequence.RemoveFrameData += removeHandler;
		}
		/// <summary>
		/// Notifies through the base sequence field; in FilterObject that field is the same object
		/// as propSequence.
		/// </summary>
		public override void AddSelectedToAddFrameData() {
			for ( int idx = 0; idx < this.propSequence.propdatalist.Count; idx++ ) {
				if ( this.propSequence.propdatalist[ idx ].Selected ) {
					this.sequence.OnAddFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
				}
			}
		}
		public override void AddSelectedToRemoveFrameData() {
			for ( int idx = 0; idx < this.propSequence.propdatalist.Count; idx++ ) {
				if ( this.propSequence.propdatalist[ idx ].Selected ) {
					this.sequence.OnRemoveFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
				}
			}
		}
		/// <summary>
		/// Reinserts an undone key. In an empty list it is simply added. Otherwise it goes before
		/// the entry found by GetFrameNumber when its frame is earlier, and right after that entry
		/// when it is not. Keys of another property type are ignored.
		/// </summary>
		public override void AddUndoFrameData( UndoFrameData fdata ) {
			if ( fdata.framedata is Type ) {
				int idx = Sequencer.GetFrameNumber( this.propSequence.propdatalist, fdata.framedata.FrameNumber );
				if ( this.propSequence.propdatalist.Count == 0 ) {
					this.propSequence.propdatalist.Add( fdata.framedata as Type );
				} else if ( fdata.framedata.FrameNumber < this.propSequence.propdatalist[ idx ].FrameNumber ) {
					this.propSequence.propdatalist.Insert( idx, fdata.framedata as Type );
				} else {
					this.propSequence.propdatalist.Insert( idx + 1, fdata.framedata as Type );
				}
			}
		}

		/// <summary>
		/// Deletes the entry at the found index only when it is the same key (==) as the undo
		/// record; otherwise the list is left unchanged.
		/// </summary>
		public override void RemoveUndoFrameData( UndoFrameData fdata ) {
			if ( fdata.framedata is Type ) {
				int idx = Sequencer.GetFrameNumber( this.propSequence.propdatalist, fdata.framedata.FrameNumber );
				if ( this.propSequence.propdatalist[ idx ] == fdata.framedata ) {
					this.propSequence.propdatalist.RemoveAt( idx );
				}
			}
		}

		public override void InsertColumn( Int64 frame, EditColumnType type ) {
			this.propSequence.InsertColumn( frame, type );
		}
		public override void RemoveColumn( Int64 frame, EditColumnType type ) {
			this.propSequence.RemoveColumn( frame, type );
		}

		public override void RemoveSelectedKeyFrame( Int32 boneIndex, Int32 stageId ) {
			// Walks backwards so RemoveAt does not shift entries not yet visited. The key at index
			// 0 is never removed. It is replaced by a default key, announced as a remove followed
			// by an add, so the list keeps at least one entry.
			for ( int idx = this.propSequence.propdatalist.Count - 1; idx >= 0; idx-- ) {
				if ( this.propSequence.propdatalist[ idx ].Selected ) {
					if ( idx > 0 ) {
						this.propSequence.OnRemoveFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
						this.propSequence.propdatalist.RemoveAt( idx );
					} else if ( idx == 0 ) {
						this.propSequence.OnRemoveFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
						this.propSequence.propdatalist[ 0 ] = new Type();
						this.propSequence.OnAddFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
					}
				}
			}
		}
		public override void RemoveKeyFrame( Int32 boneIndex, Int32 stageId, Int64 frame ) {
			// Uses the same rule for one frame: index 0 is reset to a default key, a positive
			// index is removed, and a negative index changes nothing.
			int idx = Sequencer.GetSameFrameIndex( this.propSequence.propdatalist, frame );
			if ( idx == 0 ) {
				this.propSequence.OnRemoveFrameData( this.propSequence.propdatalist[ 0 ], 0, 0 );
				this.propSequence.propdatalist[ 0 ] = new Type();
				this.propSequence.OnAddFrameData( this.propSequence.propdatalist[ 0 ], 0, 0 );
			} else if ( idx > 0 ) {
				this.propSequence.OnRemoveFrameData( this.propSequence.propdatalist[ idx ], 0, 0 );
				this.propSequence.propdatalist.RemoveAt( idx );
			}
		}
		public override void ClearFrames() {
			this.propSequence.ClearFrames();
		}
		/// <summary>
		/// The bone and stage arguments are ignored, and all frames are cleared.
		/// </summary>
		public override void ClearFrames( Int32 boneIndex, Int32 stageId ) {
			this.propSequence.ClearFrames();
		}
		public override void ClearAllData() {
			this.propSequence.ClearAllData();
		}

		public override CopiedData GetSelectedKeyFrames( Int32 boneIndex, Int32 stageId, Boolean force ) {
			// The result is nested as model ID → item type → Name → key 0 → list. Keys are tagged
			// with ModelID and Type in place, because the as cast yields the stored object, not a
			// copy. With force, every key is taken regardless of selection. If nothing is taken,
			// the method returns null.
			Dictionary<Int32, Dictionary<FrameItemType, Dictionary<String, Dictionary<Int32, List<FrameData>>>>> BTree = new Dictionary<Int32, Dictionary<FrameItemType, Dictionary<string, Dictionary<Int32, List<FrameData>>>>>();
			List<FrameData> flist = new List<FrameData>();

			for ( int idx = 0; idx < this.propSequence.propdatalist.Count; idx++ ) {
				if ( force || this.propSequence.propdatalist[ idx ].Selected ) {
					FrameData temporary = this.propSequence.propdatalist[ idx ] as FrameData;
					temporary.ModelID = this.ID;
					temporary.Type = this.FrameItemType;

					flist.Add( temporary );
				}
			}
			if ( flist.Count > 0 ) {
				BTree.Add( this.ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<Int32, List<FrameData>>>>() );
				BTree[ this.ID ].Add( this.FrameItemType, new Dictionary<string, Dictionary<Int32, List<FrameData>>>() );
				BTree[ this.ID ][ this.FrameItemType ].Add( this.Name, new Dictionary<Int32, List<FrameData>>() );
				BTree[ this.ID ][ this.FrameItemType ][ this.Name ].Add( 0, flist );

				return new CopiedData( BTree, flist.Count );
			}
			return null;
		}

		public override void MoveKeyFrame( Int32 boneIndex, Int32 stageId, Int32 frameindex, Int64 dx ) {
			// The stored key is replaced by a shifted clone rather than changed in place, at the
			// same index; for example, dx = -5 turns frame 20 into 15.
			Type temporary = ( this.propSequence.propdatalist[ frameindex ].Clone() ) as Type;
			temporary.frameNumber += dx;

			this.propSequence.propdatalist[ frameindex ] = temporary;
		}

		public override void MultiplyTimeLine( Int32 boneidx, Int32 sidx, Int64 start, Int64 end, Single rate ) {
			Sequencer.MultiplyTimeline( this.propSequence.propdatalist, start, end, rate );
		}

		public override void ClearAllMotion() {
			base.ClearAllMotion();
			this.propSequence.ClearAllData();
		}

		/// <summary>
		/// VMD import hands the data back unchanged, and SelectFromVmdFile returns null.
		/// </summary>
		public override VmdData ImportVmdFile( VmdData vmddata, Int64 startframe, Single rate ) {
			return vmddata;
		}

		public override Dictionary<Int32, Dictionary<FrameItemType, Dictionary<String, Dictionary<Int32, List<FrameData>>>>> SelectFromVmdFile( VmdData vmddata ) {
			return null;
		}

		//---Update
		public override void SetTemporaryMotion( Int32 index, Int32 stage, MotionData mdata ) {
		}
		/// <summary>
		/// Only data of this object's property type is applied; anything else is ignored.
		/// </summary>
		public override void SetTemporaryProperty( PropertyData propdata ) {
			if ( propdata is Type ) {
				this.propSequence.SetTemporary( propdata as Type );
			}
		}

		public override void SelectAllBones( Boolean select ) {
			this.Selected = select;
		}

		public override PropertyData GetCurrentProperty() {
			return this.propSequence.Propdata;
		}

		public override void RegistCurrentFrame( Int64 _position, Camera camera, LightInfo light ) {
			// The entry that RegistCurrentProperty returns for _position is tagged with this
			// object's ID. The RegistFrame overload below returns that entry without tagging it.
			this.propSequence.RegistCurrentProperty( _position ).ModelID = this.ID;
		}

		public override FrameData RegistFrame( Int32 index, Int32 stage, Int64 position, Camera camera, LightInfo light ) {
			FrameData t = this.propSequence.RegistCurrentProperty( position ) as FrameData;
			return t;
		}
		public override void RegistFrame( Int32 boneindex, Int32 stage, Int64 frame, FrameData mdata, PropertyData pdata ) {
			// The index, stage, frame and mdata arguments are unused; pdata that is null or of
			// another type is ignored.
			if ( pdata != null && pdata is Type ) {
				this.propSequence.RegistProperty( pdata as Type );
			}
		}

		public override void ClearControlSelections() {
			this.CurrentSequence.SequencePanel.ClearSelectTitle();
		}

		public void SelectFirstTrack()
		{
			// Selects only the first track typed for this property. The second argument is true
			// while Shift or Control is held.
			foreach ( SequenceControl sctrl in this.CurrentSequence.SequencePanel.SequenceControls ) {
				if ( sctrl is SequenceTrack<Type> ) {
					sctrl.SelectTitle( true, ( Control.ModifierKeys & ( Keys.Shift | Keys.Control ) ) != 0 );
					break;
				}
			}
		}

		//---Update
		public override void UpdateBeforePhysics( PhysicsContext physics, Double currentFrame, Single physicsElapsedTime, Boolean update ) {
			// Seeking is skipped when update is false or the frame is negative. In FilterObject
			// both fields are one object, so it is seeked twice to the same frame.
			if ( update && currentFrame >= 0 ) {
				this.sequence.Seek( currentFrame );
				this.propSequence.Seek( currentFrame );
			}
		}
		public override void UpdateBeforePhysics_Absolute( PhysicsContext physics, Double current, Single motionElapsedTime, Single physicsElapsedTime ) {
			this.propSequence.Seek( current );
		}
		public override void UpdatePhysics( PhysicsContext physics, Single physicsElapsedTime ) {
		}
		public override void UpdateAfterPhysics( PhysicsContext physics, Single elapsedTime ) {
		}
		public override void UpdateMotion( MotionData[] motionlist, Single[] morphvalues ) {
		}
		public override void UpdateControl( Single elapsedTime, Camera camera, Size windowsize ) {
			base.UpdateControl( elapsedTime, camera, windowsize );
		}

		public override void UpdateMotion() {
			base.UpdateMotion();
		}
		public override void Seek( Double frame ) {
			// OnChangeProperty runs only after propSequence has moved to the frame.
			this.propSequence.Seek( frame );
			this.OnChangeProperty();
		}

		//---Render
		public override MMESurface Render( RenderData renderdata, MMESurface currentSurface ) {
			// Nothing is drawn; the incoming surface is passed through unchanged.
			return currentSurface;
		}
		public override void RenderDepthBuffer( RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, Boolean drawnormal, LightObject light, MMESurface currentSurface ) {
		}
		public override void RenderOffscreen( ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList ) {
		}

		public override void UpdateBoneMatricies() {
		}
		public override void InitializeRigids( bool withSoftBody ) {
		}

		//---Other
		public override BoundingSphere BoundingSphere {
			get {
				// The geometry members return an empty sphere, identity, zero and scale 1, since
				// there is no mesh or bones.
				return new BoundingSphere();
			}
		}
		public override Int64 LastFrame {
			get {
				// The end of the timeline is read from the base sequence, not from propSequence.
				return this.sequence.LastFrame;
			}
		}

		public override void Dispose( PhysicsContext physics ) {
			base.Dispose( physics );
		}

		//---Public
		public override Int32 ID {
			get {
				return this.modelid;
			}
			set {
				// A new ID is written to both sequences before the modelid field, so all three
				// agree.
				this.sequence.ModelID = value;
				this.propSequence.ModelID = value;
				this.modelid = value;
			}
		}
		public override Int32 BoneCount {
			get {
				return 0;
			}
		}
		public override PmxBone[] Bones {
			get {
				return null;
			}
		}
		public override Boolean Visible {
			get {
				return true;
			}
		}
		public override Matrix WorldMatrix {
			get {
				return Matrix.Identity;
			}
		}
		public override Vector3 ObjectPosition {
			get {
				return Vector3.Zero;
			}
		}

		public override Single GetZPosition( Camera camera ) {
			return 0.0f;
		}

		public override Single Scaling {
			get {
				return 1.0f;
			}
		}
	}
}
