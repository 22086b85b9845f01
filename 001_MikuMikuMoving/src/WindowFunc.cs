/*
 * Two window shapes over x in 0..1 share one abstract method. The Hamming window rises from 0.08
 * at x=0 to 1 at x=0.5, and the Hann window rises from 0 to 1.
 */
using System;

namespace MikuMikuMoving
{
    abstract class WindowFunc
    {
        public abstract double Func(double x);
    }
    class HammingWindowFunc : WindowFunc
    {
        public override double Func(double x)
        {
            return 0.54 - 0.46 * Math.Cos(2 * Math.PI * x);
        }
    }
    class HanWindowFunc : WindowFunc
    {
        public override double Func(double x)
        {
            return 0.5 - 0.5 * Math.Cos(2 * Math.PI * x);
        }
    }
}
