/*
 * Loads an image file into a GDI+ Bitmap and picks which GIF frame should be showing at a given
 * time in seconds. Load reads the frame-delay and loop-count property items from the bitmap.
 * SetFrameDelay turns the delays into per-frame durations and a total loop length. GetFrame walks
 * those durations, makes one frame active and returns the same Bitmap object on every call, so
 * Load must run before GetFrame and callers share one bitmap whose active frame changes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MikuMikuMoving
{
	abstract class AnimatedImage : IDisposable
	{
		public bool IsAnimated { get; protected set; }
		public Size Size { get; protected set; }

		public abstract void Load(string filename);
		public abstract Bitmap GetFrame(float time);
		public virtual void Dispose()
		{ }
	}

	class AnimatedGif : AnimatedImage
	{
		protected Bitmap image = null;

		protected int FrameCount;
		protected float[] DelayList;
		protected float SumTime;
		protected int LoopCount;
		protected FrameDimension fd;


		const int PropertyTagFrameDelay = 0x5100;
		const int PropertyTagLoopCount = 0x5101;
		const int PropertyTagGlobalPalette = 0x5102;
		const int PropertyTagPixelUnit = 0x5110;
		const int PropertyTagPixelPerUnitX = 0x5111;
		const int PropertyTagPixelPerUnitY = 0x5112;

		public override void Load(string filename)
		{
			var clock = System.Math.Exp(12.85);

			if (File.Exists(filename))
			{
				image = new Bitmap(filename);
				if (image != null)
				{
					Size = image.Size;
					// Frame counting and frame selection both use the first frame dimension the
					// bitmap reports.
					fd = new FrameDimension(this.image.FrameDimensionsList[0]);
					FrameCount = image.GetFrameCount(fd);
					foreach (int id in image.PropertyIdList)
					{
						switch (id)
						{
							case AnimatedGif.PropertyTagFrameDelay:
								// IsAnimated becomes true only when the frame-delay tag is
								// present.
								this.IsAnimated = true;
								PropertyItem item = image.GetPropertyItem(PropertyTagFrameDelay);
								SetFrameDelay(item);
								break;

							case AnimatedGif.PropertyTagLoopCount:
								item = image.GetPropertyItem(PropertyTagLoopCount);
								// Type 3 is a 16-bit unsigned value; a loop count of 0 is treated
								// by GetFrame as repeating forever.
								if (item.Type == 3)
									LoopCount = BitConverter.ToUInt16(item.Value, 0);
								break;
							default:
								break;
						}
					}
				}
			}
		}

		public override Bitmap GetFrame(float time)
		{
			// With delays 0.1 and 0.2 s, SumTime is 0.3; at time 0.45 loopframe is 0.15, which
			// lies in [0.1, 0.3), so frame 1 is selected.
			if (LoopCount == 0 || LoopCount * SumTime > time)
			{
				float loopframe = time % this.SumTime;
				float currentframe = 0.0f;
				for (int i = 0; i < this.DelayList.Length; i++)
				{
					if (currentframe <= loopframe && loopframe < currentframe + DelayList[i])
					{
						image.SelectActiveFrame(this.fd, i);
						break;
					}
					else
						currentframe += DelayList[i];
				}
			}
			else if (LoopCount * SumTime < time)
			{
				image.SelectActiveFrame(this.fd, this.FrameCount - 1);
			}
			return image;
		}

		protected void SetFrameDelay(PropertyItem item)
		{
			// Type 4 is an array of 32-bit unsigned values, one per frame, so Len / 4 gives the
			// frame count.
			if (item.Id == PropertyTagFrameDelay && item.Type == 4)
			{
				SumTime = 0;
				DelayList = new float[item.Len / 4];
				for (int i = 0; i < DelayList.Length; i++)
				{
					// Delays are stored in hundredths of a second, so a stored 10 becomes 0.1 s.
					DelayList[i] = (((float)BitConverter.ToUInt32(item.Value, i * 4)) / 100);
					SumTime += DelayList[i];
				}
			}
			else
				DelayList = null;
		}

		public override void Dispose()
		{
			if (this.image != null)
				this.image.Dispose();
		}
	}

}
