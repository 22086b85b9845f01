/*
 * Smooths motion curves by removing high-frequency content, and can also measure a spectrum. The
 * Vector3 and float span overloads of FFT copy the span [start, end), pad it with its last value
 * up to a whole number of windows, and hand it to Process. Process filters each window in the
 * frequency domain through the core FFT and IFFT, then overlap-adds a second set of windows
 * shifted by half a window. The core FFT reorders its input with the BitScrollArray table, and
 * IFFT is built on that same FFT. WindowSize is static state written by the span overloads and
 * read by Process, so it has to be set before Process runs.
 */
namespace MikuMikuMoving
{
    using System;
    using System.Linq;
    using SlimDX;

    class FourierTransform
    {
        #region プロパティ
        /// <summary>
        /// Upper limit on the window exponent, so windows never exceed 2^12 = 4096 samples.
        /// </summary>
        protected static int BitSize = 12;
        /// <summary>
        /// Window length in samples, always a power of two; the span overloads assign it and
        /// Process reads it throughout.
        /// </summary>
        protected static int WindowSize;
        #endregion

        #region メソッド
        /// <summary>
        /// Returns the power spectrum of one scalar per vector, chosen by valueclass.GetTargetData.
        /// The input is zero-padded to the next power of two, and only the first half of the bins
        /// is returned, each as re² + im².
        /// </summary>
        public static double[] FFT(Vector3[] data, ValueClass valueclass)
        {
            // Finds the smallest power of two not below data.Length; this local BitSize hides the
            // static field. Example: 100 samples give DataLength 128, BitSize 7 and a 64-entry
            // result, while one or zero samples give DataLength 1 and an empty result.
            int DataLength = 1;
            int BitSize = 0;
            while(DataLength < data.Length){
                DataLength <<= 1;
                BitSize++;
            }

            double[] result = new double[DataLength / 2];
            double[] inputRe = new double[DataLength];
            double[] inputIm = new double[DataLength];

            for (int i = 0; i < data.Length; i++)
            {
                inputRe[i] = valueclass.GetTargetData(data[i]);
            }
            for (int i = data.Length; i < DataLength; i++)
            {
                inputRe[i] = 0.0;
            }
            for (int i = 0; i < DataLength; i++)
            {
                inputIm[i] = 0.0;
            }
            FFT(inputRe, inputIm, out inputRe, out inputIm, BitSize);

            for (int i = 0; i < DataLength / 2; i++)
            {
                result[i] = inputRe[i] * inputRe[i] + inputIm[i] * inputIm[i];
            }

            return result;
        }

        /// <summary>
        /// Low-pass filters the X, Y and Z channels of data[start..end) separately. It returns a
        /// new array in which elements outside that span are copied unchanged.
        /// </summary>
        public static Vector3[] FFT(Vector3[] data, int start, int end, float eliminate)
        {
            int DataLength = end - start;
            // With fewer than two samples, which includes end before start, the input array itself
            // is returned rather than a copy.
            if (DataLength <= 1)
            {
                return data;
            }
            Vector3[] result = new Vector3[(int)data.Length];

            // a ends as the smallest exponent, at least 1, with 2^a >= DataLength, and is then
            // capped. Example: DataLength 100 gives a = 7 and WindowSize 128; DataLength 5000
            // would give 13, which is capped to 12, so WindowSize is 4096.
            int BitSize = 2;
            int a = 1;
            while (BitSize < DataLength)
            {
                BitSize <<= 1;
                a++;
            }
            a = Math.Min(FourierTransform.BitSize, a);
            WindowSize = (int)Math.Pow(2.0, (double)a);

            // l is the padded length, a whole multiple of WindowSize, and count is the number of
            // windows. For 5000 samples with a 4096 window, l = 8192 and count = 2.
            int count = 1;
            int l = WindowSize;
            while(DataLength > l){
                l += WindowSize;
                count++;
            }
            
            double[] inputRe = new double[l];
            double[] xRe;
            double[] yRe;
            double[] zRe;
            zRe = yRe = xRe = null;

            for (int i = 0; i < DataLength; i++)
            {
                inputRe[i] = data[start + i].X;
            }
            // Padding repeats the last sample instead of zero, so the filter does not see a step
            // down at the end of the span.
            for (int i = DataLength; i < l; i++)
            {
                inputRe[i] = data[start + DataLength - 1].X;
            }
            Process(inputRe, out xRe, count, a, eliminate);

            for (int i = 0; i < DataLength; i++)
            {
                inputRe[i] = data[start + i].Y;
            }
            for (int i = DataLength; i < l; i++)
            {
                inputRe[i] = data[start + DataLength - 1].Y;
            }
            Process(inputRe, out yRe, count, a, eliminate);

            for (int i = 0; i < DataLength; i++)
            {
                inputRe[i] = data[start + i].Z;
            }
            for (int i = DataLength; i < l; i++)
            {
                inputRe[i] = data[start + DataLength - 1].Z;
            }
            Process(inputRe, out zRe, count, a, eliminate);

            for (int i = 0; i < start; i++)
            {
                result[i] = data[i];
            }
            // Only the first DataLength filtered samples are kept; the padded tail is discarded.
            for (int i = 0; i < DataLength; i++)
            {
                result[start + i] = new Vector3((float)xRe[i], (float)yRe[i], (float)zRe[i]);
            }
            for (int i = end; i < result.Length; i++)
            {
                result[i] = data[i];
            }
            return result;
        }

        /// <summary>
        /// Applies the same filtering as the Vector3 overload to a single float channel, with the
        /// same early return and the same copying outside [start, end).
        /// </summary>
        public static float[] FFT(float[] data, int start, int end, float eliminate)
        {
            int DataLength = end - start;
            if (DataLength <= 1)
            {
                return data;
            }
            float[] result = new float[(int)data.Length];

            int BitSize = 2;
            int a = 1;
            while (BitSize < DataLength)
            {
                BitSize <<= 1;
                a++;
            }
            a = Math.Min(FourierTransform.BitSize, a);
            WindowSize = (int)Math.Pow(2.0, (double)a);

            int count = 1;
            int l = WindowSize;
            while (DataLength > l)
            {
                l += WindowSize;
                count++;
            }

            double[] inputRe = new double[l];
            double[] xRe;
            xRe = null;

            for (int i = 0; i < DataLength; i++)
            {
                inputRe[i] = data[start + i];
            }
            for (int i = DataLength; i < l; i++)
            {
                inputRe[i] = data[start + DataLength - 1];
            }
            Process(inputRe, out xRe, count, a, eliminate);
            

            for (int i = 0; i < start; i++)
            {
                result[i] = data[i];
            }
            for (int i = 0; i < DataLength; i++)
            {
                result[start + i] = (float)xRe[i];
            }
            for (int i = end; i < result.Length; i++)
            {
                result[i] = data[i];
            }
            return result;
        }


        /// <summary>
        /// 窓関数を対象に掛けて，FFT処理を行い，IFFTをして結果を返すメソッドです．
        /// </summary>
        /// <param name="inputRe">IFFTに入れるデータ</param>
        /// <param name="outputRe">IFFTを行ったデータ</param>
        /// <param name="windowCount">窓関数を掛けた回数</param>
        /// <param name="bitsize">窓関数の大きさ(2^bitsize)</param>
        protected static void Process(double[] inputRe, out double[] outputRe, int windowCount, int bitsize, float eliminate)
        {
            // threshold and eliminateThreshold control the final pass that restores flat stretches
            // of the input; eliminate is the fraction of each window's bins that is cleared.
            double threshold = 0.0001;
            int eliminateThreshold = 3;
            int eliminateStart = -1;

            //窓関数の設定
            WindowFunc win = new HanWindowFunc();

            // outputRe has the padded length, which the span overloads make exactly windowCount *
            // WindowSize, as both passes below index it in whole windows.
            int inputLength = inputRe.Length;
            outputRe = new double[inputLength];

            double[] rl, im;
            double[] ar = new double[FourierTransform.WindowSize];
            double[] ai = new double[FourierTransform.WindowSize];

            //FFTの実行
            for (int i = 0; i < windowCount; i++)
            {
                // First pass: each non-overlapping window is multiplied by the window function
                // evaluated at j / (WindowSize - 1), then transformed, filtered and transformed
                // back. Its real part becomes that window's share of outputRe.
                for (int j = 0; j < FourierTransform.WindowSize; j++)
                {
                    ar[j] = inputRe[FourierTransform.WindowSize * i + j] * win.Func((double)j / (FourierTransform.WindowSize - 1));
                    ai[j] = 0.0;
                }

                FFT(ar, ai, out rl, out im, bitsize);

                // Zeroes the band of bins centred on WindowSize/2, the highest frequencies,
                // leaving the low bins and their mirror images. Example: WindowSize 16 with
                // eliminate 0.5 clears bins 4 to 11 and keeps 0–3 and 12–15; eliminate 0 clears
                // nothing.
                for (int j = (int)(FourierTransform.WindowSize * (1d - eliminate) / 2d); j < (int)(FourierTransform.WindowSize * (1d + eliminate) / 2d); j++)
                {
                    rl[j] = 0.0;
                    im[j] = 0.0;
                }

                IFFT(rl, im, out ar, out ai, bitsize);

                for (int j = 0; j < FourierTransform.WindowSize; j++)
                {
                    outputRe[FourierTransform.WindowSize * i + j] = ar[j];
                }
            }

            //半窓ずらしてFFT
            for (int count = 0; count <= windowCount; count++)
            {
                // Second pass: windowCount + 1 windows that start half a window earlier. The first
                // is filled in its left half with inputRe[0] and the last in its right half with
                // the final input value, so every window has full length while reading only inside
                // inputRe.
                if (count == 0)
                {
                    for (int i = 0; i < FourierTransform.WindowSize / 2; i++)
                    {
                        ar[i] = inputRe[0] * win.Func((double)i / (FourierTransform.WindowSize - 1));
                        ai[i] = 0.0;
                    }
                    for (int i = FourierTransform.WindowSize / 2; i < FourierTransform.WindowSize; i++)
                    {
                        ar[i] = inputRe[i - FourierTransform.WindowSize / 2] * win.Func((double)i / (FourierTransform.WindowSize - 1));
                        ai[i] = 0.0;
                    }
                }
                else if (count == windowCount)
                {
                    for (int i = 0; i < FourierTransform.WindowSize / 2; i++)
                    {
                        ar[i] = inputRe[FourierTransform.WindowSize * count - FourierTransform.WindowSize /2 + i] * win.Func((double)i / (FourierTransform.WindowSize - 1));
                        ai[i] = 0.0;
                    }
                    for (int i = FourierTransform.WindowSize / 2; i < FourierTransform.WindowSize; i++)
                    {
                        ar[i] = inputRe[inputRe.Length - 1] * win.Func((double)i / (FourierTransform.WindowSize - 1));
                        ai[i] = 0.0;
                    }
                }
                else
                {
                    for (int i = 0; i < FourierTransform.WindowSize; i++)
                    {
                        ar[i] = inputRe[FourierTransform.WindowSize * count - FourierTransform.WindowSize / 2 + i] * win.Func((double)i / (FourierTransform.WindowSize - 1));
                        ai[i] = 0.0;
                    }
                }

                FFT(ar, ai, out rl, out im, bitsize);

                for (int i = (int)(FourierTransform.WindowSize * (1d - eliminate) / 2d); i < (int)(FourierTransform.WindowSize * (1d + eliminate) / 2d); i++)
                {
                    rl[i] = 0.0;
                    im[i] = 0.0;
                }

                IFFT(rl, im, out ar, out ai, bitsize);

                // Only the halves that lie inside the signal are added; halves built from repeated
                // edge values are dropped. Adding rather than assigning overlays these shifted
                // windows on the first pass's results.
                if (count == 0)
                {
                    for (int i = FourierTransform.WindowSize / 2; i < FourierTransform.WindowSize; i++)
                    {
                        outputRe[i - FourierTransform.WindowSize / 2] += ar[i];
                    }
                }
                else if (count == windowCount)
                {
                    for (int i = 0; i < FourierTransform.WindowSize / 2; i++)
                    {
                        outputRe[FourierTransform.WindowSize * count - FourierTransform.WindowSize / 2 + i] += ar[i];
                    }
                }
                else{
                    for(int i = 0; i < FourierTransform.WindowSize; i++)
                    {
                        outputRe[FourierTransform.WindowSize * count - FourierTransform.WindowSize / 2 + i] += ar[i];
                    }
                }

            }

            // Where the input holds still, changing by less than threshold between neighbours for
            // at least eliminateThreshold steps, the output is flattened to its value at the start
            // of the run, removing ripple the filter put there. Example: input 5, 5, 5, 5, 7 sets
            // eliminateStart to 0; at i = 3 the step of 2 ends the run, so outputRe[0..2] take
            // outputRe[0]. A run still open when the loop ends is left as it is.
            eliminateStart = -1;
            for (int i = 0; i < inputLength - 1; i++)
            {
                if (Math.Abs(inputRe[i] - inputRe[i + 1]) < threshold)
                {
                    if (eliminateStart < 0)
                    {
                        eliminateStart = i;
                    }
                }
                else if (eliminateStart >= 0 && i - eliminateStart >= eliminateThreshold)
                {
                    for (int j = eliminateStart; j < i; j++)
                    {
                        outputRe[j] = outputRe[eliminateStart];
                    }
                    eliminateStart = -1;
                }
                else
                {
                    eliminateStart = -1;
                }
            }
        }

        /// <summary>
        /// IFFTを行うメソッドです．
        /// </summary>
        /// <param name="inputRe">IFFTに入れる実数部分</param>
        /// <param name="inputIm">IFFTにいれる虚数部分</param>
        /// <param name="outputRe">IFFTを行った後の実数部分</param>
        /// <param name="outputIm">IFFTを行った後の虚数部分</param>
        /// <param name="bitSize">1 << bitsizeの大きさの配列が作られます．</param>
        protected static void IFFT(double[] inputRe, double[] inputIm, out double[] outputRe, out double[] outputIm, int bitSize)
        {
            // Computes the inverse as the conjugate of the forward FFT of the conjugated input,
            // divided by the length. Dividing im by -dataLength does the final conjugation and the
            // scaling in one step.
            int dataLength = 1 << bitSize;
            outputRe = new double[dataLength];
            outputIm = new double[dataLength];

            // Negates inputIm in place, so the caller's imaginary array stays changed afterwards.
            for (int i = 0; i < dataLength; i++)
            {
                inputIm[i] = -inputIm[i];
            }

            FFT(inputRe, inputIm, out outputRe, out outputIm, bitSize);

            for (int i = 0; i < dataLength; i++)
            {
                outputRe[i] = outputRe[i] / dataLength;
                outputIm[i] = outputIm[i] / (-dataLength);
            }
        }

        /// <summary>
        /// FFTを行うメソッドです．
        /// </summary>
        /// <param name="inputRe">FFTに入れる実数部分</param>
        /// <param name="inputIm">FFTにいれる虚数部分</param>
        /// <param name="outputRe">FFTを行った後の実数部分</param>
        /// <param name="outputIm">FFTを行った後の虚数部分</param>
        /// <param name="bitSize">1 << bitsizeの大きさの配列が作られます．</param>
        protected static void FFT(double[] inputRe, double[] inputIm, out double[] outputRe, out double[] outputIm, int bitSize)
        {
            // Iterative radix-2 FFT of size 1 << bitSize; both inputs need at least that many
            // elements and are only read. The inputs are first placed in bit-reversed order, then
            // bitSize stages combine pairs of blocks of doubling size.
            int dataLength = 1 << bitSize;
            //入力データから番号のビットを逆にした値から値を取る配列の作成
            int[] bsArray = BitScrollArray(dataLength);

            outputRe = new double[dataLength];
            outputIm = new double[dataLength];

            for (int i = 0; i < dataLength; i++)
            {
                //逆順の値へデータを入れ替え
                outputRe[i] = inputRe[bsArray[i]];
                outputIm[i] = inputIm[bsArray[i]];
            }

            // At stage i, blocks of b = 2^i elements are combined from halves that are mx = b/2
            // apart.
            for (int i = 1; i <= bitSize; i++)
            {
                //配列の数
                int b = 1 << i;
                //回転因子（足される配列の位置）
                int lx = b >> 1;
                //回転因子の偏角
                int mx = b >> 1;

                //回転因子
                double wr = 1;
                double wi = 0;

                double wtmp;

                // argw + i·args equals e^(-iπ/mx), so multiplying the twiddle by it after each j
                // steps the factor through e^(-iπj/mx) without calling Cos and Sin per element.
                double argw = Math.Cos(Math.PI / mx);
                double args = -Math.Sin(Math.PI / mx);

                //lxは回転因子の数と同じになる
                for (int j = 0; j < lx; j++)
                {
                    //回転因子で計算する配列全て
                    for (int k = j; k < dataLength; k += b)
                    {
                        // Butterfly: the lower element is rotated by the twiddle, then the pair
                        // becomes (upper + rotated, upper - rotated).
                        int kv = k + mx;

                        //回転など計算
                        double rer = outputRe[kv] * wr - outputIm[kv] * wi;
                        double imr = outputRe[kv] * wi + outputIm[kv] * wr;

                        outputRe[kv] = outputRe[k] - rer;
                        outputIm[kv] = outputIm[k] - imr;
                        outputRe[k] += rer;
                        outputIm[k] += imr;
                    }

                    //回転因子更新
                    wtmp = wr * argw - wi * args;
                    double titi = wr * args + wi * argw;

                    wr = wtmp;
                    wi = titi;
                }
            }
        }

        /// <summary>
        /// arraySizeの大きさの配列を作り、ビットを反転させた数値を入れる
        /// </summary>
        protected static int[] BitScrollArray(int arraySize)
        {
            // arraySize must be a power of two. Each round copies the entries built so far,
            // shifted up by i, and adds the next lower bit weight. Example: arraySize 8 gives 0,
            // 4, 2, 6, 1, 5, 3, 7.
            int[] bsArray = new int[arraySize];

            //2行目以降で使用する
            int index = arraySize >> 1;

            bsArray[0] = 0;
            for (int i = 1; i < arraySize; i <<= 1)
            {
                for (int j = 0; j < i; j++)
                {
                    bsArray[j + i] = bsArray[j] + index;
                }

                index >>= 1;
            }

            return bsArray;
        }
        #endregion
    }
}
