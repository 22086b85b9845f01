/*
 * Converts colors between HSV and System.Drawing.Color, with hue in degrees and saturation and
 * value on a 0 to 255 scale. RGBtoHSV derives a hue from whichever channel is largest, and
 * HSVtoRGB maps the hue back to one of six 60-degree sectors; toRGB is a shortcut for HSVtoRGB.
 */
using System;
using System.Linq;

namespace MikuMikuMoving {
	class strColor {
		public const int dist = 180;	//＝60*3
	}

	// HSV値を扱うクラス
	class Hsv {
		private const int dist = 180;	//＝60*3
		public int H;          // 色相
		public int S;         // 彩度
		public int V;         // 明度

		public Hsv(int h, int s, int v) {
			this.H = h;
			this.S = s;
			this.V = v;
		}

		// HSV → RGB に変換
		public static System.Drawing.Color HSVtoRGB(Hsv hsv) {
			int r, g, b;

			// With no saturation the color is a gray, so every channel takes the value directly.
			if (hsv.S == 0) {
				r = hsv.V;
				g = hsv.V;
				b = hsv.V;
			} else {
				// Multiplying by 3 and dividing by 180 is dividing by 60, so i is the sector. For
				// example, H=90, S=255, V=255 gives i=1, f=0.5, p=0 and q=127.5, so the result is
				// (127, 255, 0).
				int i = (int)Math.Floor((double)hsv.H * 3 / dist);
				double f = (double)hsv.H * 3 / dist - i;
				double p = hsv.V * (1 - hsv.S / 255.0);

				double q;
				double t;

				switch(i) {
					case 0: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = hsv.V;
						g = (int)t;
						b = (int)p;

						break;
					}
					case 1: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = (int)q;
						g = hsv.V;
						b = (int)p;

						break;
					}
					case 2: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = (int)p;
						g = hsv.V;
						b = (int)t;

						break;
					}
					case 3: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = (int)p;
						g = (int)q;
						b = hsv.V;

						break;
					}
					case 4: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = (int)t;
						g = (int)p;
						b = hsv.V;

						break;
					}
					case 5: {
						q = hsv.V * (1.0 - hsv.S / 255.0 * f);
						t = hsv.V * (1.0 - hsv.S / 255.0 * (1 - f));

						r = hsv.V;
						g = (int)p;
						b = (int)q;

						break;
					}
					// Hues of 360 or more, or below 0, land here and give black.
					default: {
						r = 0;
						g = 0;
						b = 0;
						break;
					}
				}
			}

			return System.Drawing.Color.FromArgb(r, g, b);
		}

		// RGB → HSV に変換
		public static Hsv RGBtoHSV(System.Drawing.Color color) {
			double D = 60;	// 色相の度合(0～360)
			Hsv hsv = new Hsv(0, 0, 0);

			int max = Math.Max(color.R, Math.Max(color.G, color.B));
			int min = Math.Min(color.R, Math.Min(color.G, color.B));
			double C = max - min;

			hsv.V = max;

			// A black or gray input leaves the hue undefined, so it is set to 0.
			if(max == 0 || C == 0) {
				hsv.S = 0;
				hsv.H = 0;
			} else {
				hsv.S = (int)(255 * C / max);

				if(color.R == max) {
					hsv.H = (int)(D * (color.G - color.B) / C);
				} else if(color.G == max) {
					hsv.H = (int)(D * (2 + (color.B - color.R) / C));
				} else if(color.B == max) {
					hsv.H = (int)(D * (4 + (color.R - color.G) / C));
				}

				// A red maximum can give a negative hue. For example, (255, 0, 128) gives -30,
				// which becomes 330.
				if(hsv.H < 0) hsv.H += (int)(360);
			}

			return hsv;
		}

		/// <summary>
		/// hsv から c# の color に変換
		/// </summary>
		public System.Drawing.Color toRGB() {
			return Hsv.HSVtoRGB(this);
		}

		public override System.String ToString() {
			return "H:" + this.H + ", S:" + this.S + ", V:" + this.V;
		}
	}
}
