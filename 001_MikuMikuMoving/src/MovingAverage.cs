/*
 * Smooths a range of a series with a weighted moving window and copies everything outside [start,
 * end) unchanged. Each Process overload fills a window of 2*sampleCount+1 values, writes the
 * weighted average for each position in the range, then slides the window by one sample. Both
 * overloads first store the window weights in the static weight and sumweight fields, which Func
 * then reads, so Func depends on a prior Process call. The Vector3 overload runs the same scheme
 * on X, Y and Z as three separate windows.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    class MovingAverage
    {
       /// <summary>
       /// Shared by both overloads and Func, and overwritten on every Process call.
       /// </summary>
       protected static float[] weight;
       protected static float sumweight;
       protected const double TH = 0.785;

        public static Vector3[] Process(Vector3[] data, int start, int end, int sampleCount)
        {
            int datacount = end - start;
            int count = sampleCount * 2 + 1;
            if (datacount < count)
                return data;
            Vector3[] result = new Vector3[data.Length];
            float[][] values = new float[3][];
            for (int i = 0; i < 3; i++)
                values[i] = new float[count];
            
            weight = new float[count];
            sumweight = 0;
            // Weights follow a half sine over the window. For example, sampleCount 1 gives count 3
            // and weights of about 0.707, 1 and 0.707, summing to about 2.414; neither end weight
            // is zero.
            for (int i = 0; i < count; i++)
            {
                weight[i] = WeightFunc(i, count);
                sumweight += weight[i];
            }
            // The left edge is padded by repeating data[start], so with sampleCount 1 and start 0
            // the first window is [d0, d0, d1].
            for (int i = 0; i < sampleCount; i++)
            {
                values[0][i] = data[start].X;
                values[1][i] = data[start].Y;
                values[2][i] = data[start].Z;
            }
            for (int i = 0; i <= sampleCount; i++)
            {
                values[0][sampleCount + i] = data[start + i].X;
                values[1][sampleCount + i] = data[start + i].Y;
                values[2][sampleCount + i] = data[start + i].Z;
            }
            float[] value = new float[3];
            for (int i = 0; i < start; i++)
            {
                result[i] = data[i];
            }
            for (int i = 0; i < datacount; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    value[j] = Func(values[j]);
                }
                result[start + i] = new Vector3(value[0],value[1],value[2]);
                // Shift the window one slot left, dropping the oldest value, before the next
                // sample is appended.
                for (int j = 1; j < count; j++)
                {
                    values[0][j - 1] = values[0][j];
                    values[1][j - 1] = values[1][j];
                    values[2][j - 1] = values[2][j];
                }
                int idx;
                // Near the right end the index is clamped to the last sample in the range,
                // data[end - 1]. With sampleCount 1 over five samples, the last window is [d3, d4,
                // d4].
                if (sampleCount + i + 1 < datacount)
                    idx = sampleCount + i + 1;
                else
                    idx = datacount - 1;
                values[0][count - 1] = data[start + idx].X;
                values[1][count - 1] = data[start + idx].Y;
                values[2][count - 1] = data[start + idx].Z;
            }
            for (int i = end; i < data.Length; i++)
            {
                result[i] = data[i];
            }
            return result;
        }
        public static float[] Process(float[] data, int start, int end, int sampleCount)
        {
            int datacount = end - start;
            int count = sampleCount * 2 + 1;
            if (datacount < count)
                return data;
            float[] result = new float[data.Length];
            float[] values = new float[count];


            weight = new float[count];
            sumweight = 0;
            for (int i = 0; i < count; i++)
            {
                weight[i] = WeightFunc(i, count);
                sumweight += weight[i];
            }
            for (int i = 0; i < sampleCount; i++)
            {
                values[i] = data[start];
            }
            for (int i = 0; i <= sampleCount; i++)
            {
                values[sampleCount + i] = data[start + i];
            }
            for (int i = 0; i < start; i++)
            {
                result[i] = data[i];
            }
            for (int i = 0; i < datacount; i++)
            {
                float value = Func(values);

                result[start + i] = value;
              
                for (int j = 1; j < count; j++)
                {
                    values[j - 1] = values[j];
                   
                }
                int idx;
                if (sampleCount + i + 1 < datacount)
                    idx = sampleCount + i + 1;
                else
                    idx = datacount - 1;
                values[count - 1] = data[start + idx];

            }
            for (int i = end; i < data.Length; i++)
            {
                result[i] = data[i];
            }
         
            return result;
        }
        protected static float Func(float[] data)
        {
            float result = 0;
            for (int i = 0; i < data.Length; i++)
            {
                result += data[i] * weight[i];
            }
            // Dividing by sumweight normalizes the weights, so a constant run of values comes out
            // unchanged.
            return result / sumweight;
        }
        

        protected static float WeightFunc(int n,int sampleCount)
        {
            // n runs from 0 to count-1 and the second argument is the full window length. The
            // angle therefore goes from π/(count+1) to count·π/(count+1), symmetric about the
            // centre.
            return (float)Math.Sin(Math.PI * (n + 1) / (sampleCount + 1));  
        }
    }
}
