// Stand-in for GXGraphicsLibrary, the handheld's screen renderer, which this machine lacks.
// It keeps the members that Game calls and draws them with System.Drawing: every drawing call
// goes into an off-screen copy of the screen, and EndDraw puts that copy on the form.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace GXGraphicsLibrary
{
	public class GXGraphics : IDisposable
	{
		public enum DisplayBufferModes { STANDARDBUFFER }

		[Flags]
		public enum DrawFlags { ALPHA = 1, TRANSPARENT = 2 }

		private Graphics window;
		private Thread owner;
		private Bitmap screen;
		private Graphics canvas;
		private DrawFlags modes;
		private Color sourceKey;

		/// <summary>
		/// ALPHA mode draws at Alpha / 255 opacity.
		/// </summary>
		public byte Alpha;

		public GXGraphics(Control form, DisplayBufferModes mode)
		{
			window = form.CreateGraphics();
			owner = Thread.CurrentThread;
			screen = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
			canvas = Graphics.FromImage(screen);
		}

		public int ScreenWidth { get { return screen.Width; } }
		public int ScreenHeight { get { return screen.Height; } }

		public void BeginDraw() { }

		/// <summary>
		/// Shows the off-screen copy. Only the thread that made this object touches the window;
		/// drawing from another thread shows at the next EndDraw of the first.
		/// </summary>
		public void EndDraw()
		{
			if (Thread.CurrentThread != owner) return;
			window.DrawImageUnscaled(screen, 0, 0);
		}

		public void SetDrawModes(DrawFlags flags) { modes |= flags; }
		public void ClearDrawModes(DrawFlags flags) { modes &= ~flags; }

		/// <summary>
		/// In TRANSPARENT mode source pixels of this colour are skipped.
		/// </summary>
		public void SetSourceKey(Color key) { sourceKey = key; }

		public void DrawFilledRect(Rectangle rect, Color color)
		{
			int alpha = ((modes & DrawFlags.ALPHA) != 0) ? Alpha : 255;
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, color)))
				canvas.FillRectangle(brush, rect);
		}

		public void DrawBitmap(int x, int y, GXBitmap bitmap)
		{
			DrawBitmap(x, y, new Rectangle(0, 0, bitmap.Width, bitmap.Height), bitmap);
		}

		public void DrawBitmap(int x, int y, Rectangle source, GXBitmap bitmap)
		{
			source.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			if (source.Width <= 0 || source.Height <= 0) return;

			using (ImageAttributes attributes = new ImageAttributes())
			{
				if ((modes & DrawFlags.TRANSPARENT) != 0)
					attributes.SetColorKey(sourceKey, sourceKey);
				if ((modes & DrawFlags.ALPHA) != 0)
				{
					ColorMatrix matrix = new ColorMatrix();
					matrix.Matrix33 = Alpha / 255f;
					attributes.SetColorMatrix(matrix);
				}
				canvas.DrawImage(bitmap.Image, new Rectangle(x, y, source.Width, source.Height), source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		public void DrawText(string text, Color color, int x, int y, GXFont font)
		{
			using (SolidBrush brush = new SolidBrush(color))
				canvas.DrawString(text, font.Font, brush, x, y);
		}

		public void DrawAnimation(int x, int y, GXAnimation animation)
		{
			DrawBitmap(x, y, animation.Frame, animation.Strip);
		}

		/// <summary>
		/// Copies what is on screen, from the top left corner, into bitmap.
		/// </summary>
		public void CaptureScreen(GXBitmap bitmap)
		{
			using (Graphics g = Graphics.FromImage(bitmap.Image))
				g.DrawImageUnscaled(screen, 0, 0);
		}

		public void Dispose()
		{
			window.Dispose();
			canvas.Dispose();
			screen.Dispose();
		}
	}

	public class GXBitmap : IDisposable
	{
		public Bitmap Image;

		/// <summary>
		/// Kept as 32-bit ARGB: the colour key and the alpha blend drawn together go wrong on
		/// 24-bit bitmaps in Mono's System.Drawing.
		/// </summary>
		public GXBitmap(Stream stream, GXGraphics gx)
		{
			using (Bitmap loaded = new Bitmap(stream))
				Image = new Bitmap(loaded);
		}

		public GXBitmap(int width, int height)
		{
			Image = new Bitmap(width, height);
		}

		public int Width { get { return Image.Width; } }
		public int Height { get { return Image.Height; } }

		public Color GetPixel(int x, int y)
		{
			return Image.GetPixel(x, y);
		}

		public void Dispose() { Image.Dispose(); }
	}

	/// <summary>
	/// A strip of frames side by side, shown at a fixed rate from StartTime.
	/// </summary>
	public class GXAnimation : IDisposable
	{
		public GXBitmap Strip;
		public int StartTime;
		public Rectangle Frame;
		private int frames, frameWidth, frameHeight, framesPerSecond;

		public GXAnimation(Stream stream, GXGraphics gx, int rows, int frames, int firstFrame, int frameWidth, int frameHeight, int framesPerSecond, int flags)
		{
			Strip = new GXBitmap(stream, gx);
			this.frames = frames;
			this.frameWidth = frameWidth;
			this.frameHeight = frameHeight;
			this.framesPerSecond = framesPerSecond;
			Frame = new Rectangle(firstFrame * frameWidth, 0, frameWidth, frameHeight);
		}

		public void Update(int tick)
		{
			int frame = (int)((long)(tick - StartTime) * framesPerSecond / 1000 % frames);
			Frame = new Rectangle(frame * frameWidth, 0, frameWidth, frameHeight);
		}

		public void Dispose() { Strip.Dispose(); }
	}

	/// <summary>
	/// Takes the font file's stream but draws with a System.Drawing font.
	/// </summary>
	public class GXFont : IDisposable
	{
		public Font Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);

		public GXFont(Stream stream)
		{
		}

		public void Dispose() { Font.Dispose(); }
	}
}
