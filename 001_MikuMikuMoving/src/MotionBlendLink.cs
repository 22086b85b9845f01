/*
 * Holds a blend between two motion sequences of one model: the two sequences, the spline type, and
 * control points that shape the curve. Clone gives a copy with its own point array that still
 * refers to the same sequences.
 */
using System.Drawing;

namespace MikuMikuMoving
{
    class MotionBlendLink : UndoEntity
    {
        public PointF[] pointlist;
        public int ModelID { get; set; }
        public MotionSequence SequenceA { get; set; }
        public MotionSequence SequenceB { get; set; }
        public SplineType SplineType = SplineType.Bezier;

        /// <summary>
        /// pointlist stays null here; Clone calls this and then fills the array itself.
        /// </summary>
        public MotionBlendLink()
        {

        }

        /// <summary>
        /// The four default control points all lie on the line y = x, from (0,0) to (1,1), with
        /// inner handles at 0.2 and 0.8.
        /// </summary>
        public MotionBlendLink(MotionSequence seq_a, MotionSequence seq_b)
        {
            SequenceA = seq_a;
            SequenceB = seq_b;

            pointlist = new PointF[4];
            pointlist[0] = new PointF(0.0f, 0.0f);
            pointlist[1] = new PointF(0.2f, 0.2f);
            pointlist[2] = new PointF(0.8f, 0.8f);
            pointlist[3] = new PointF(1.0f, 1.0f);
        }

        /// <summary>
        /// SequenceA and SequenceB are shared references. The points go into a new array, and since
        /// PointF is a struct, each element is copied by value.
        /// </summary>
        public MotionBlendLink Clone()
        {
            MotionBlendLink newbl = new MotionBlendLink();
            newbl.SequenceA = this.SequenceA; 
            newbl.SequenceB = this.SequenceB;
            newbl.SplineType = this.SplineType;

            newbl.pointlist = new PointF[this.pointlist.Length];
            for (int i = 0; i < this.pointlist.Length; ++i)
            {
                newbl.pointlist[i] = this.pointlist[i];
            }

            return newbl;
        }
    }
}
