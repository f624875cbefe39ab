// Stand-in for the JPEG encoder the app shipped with (its BitString and ByteArray helpers are in
// app/): encodes an array of grey levels 0-255 as a single-channel JPEG through SkiaSharp.
// The pixel array is Unity-ordered (row 0 is the bottom of the picture), so rows are flipped to
// give an upright image. Encoding finishes in the constructor, so isDone is already true.
using System;
using SkiaSharp;

public class JPGEncoder {
	private readonly byte[] bytes;

	public bool isDone { get; private set; }
	public int percentDone { get; private set; }

	public JPGEncoder(int[] pixels, int width, int height, float quality) {
		if (pixels == null) throw new ArgumentNullException("pixels");
		if (width <= 0 || height <= 0 || pixels.Length < width * height)
			throw new ArgumentException("pixels must hold width*height grey values");
		using (var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Gray8, SKAlphaType.Opaque))) {
			int stride = bitmap.RowBytes;
			byte[] grey = new byte[stride * height];
			for (int y = 0; y < height; y++) {
				int src = (height - 1 - y) * width, dst = y * stride;
				for (int x = 0; x < width; x++) grey[dst + x] = (byte)Math.Clamp(pixels[src + x], 0, 255);
			}
			System.Runtime.InteropServices.Marshal.Copy(grey, 0, bitmap.GetPixels(), grey.Length);
			using (SKData data = bitmap.Encode(SKEncodedImageFormat.Jpeg, (int)Math.Clamp(Math.Round(quality), 1, 100))) {
				if (data == null) throw new InvalidOperationException("JPEG encoding failed");
				bytes = data.ToArray();
			}
		}
		percentDone = 100;
		isDone = true;
	}

	public byte[] GetBytes() {
		return bytes;
	}
}
