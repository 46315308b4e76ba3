// Stand-in for the community JPEG encoder script: encodes the texture's pixels with StbImageWriteSharp.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	public bool isDone;
	byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		int w = texture.width;
		int h = texture.height;
		Color[] pixels = texture.GetPixels();
		byte[] data = new byte[3 * w * h];
		int i = 0;
		for (int y = h - 1; y >= 0; y--)
		{
			for (int x = 0; x < w; x++)
			{
				Color c = pixels[y * w + x];
				data[i++] = Channel(c.r);
				data[i++] = Channel(c.g);
				data[i++] = Channel(c.b);
			}
		}
		using (MemoryStream stream = new MemoryStream())
		{
			new ImageWriter().WriteJpg(data, w, h, ColorComponents.RedGreenBlue, stream, (int)quality);
			bytes = stream.ToArray();
		}
		isDone = true;
	}

	static byte Channel(float v)
	{
		return (byte)(Math.Clamp(v, 0f, 1f) * 255f + 0.5f);
	}

	public byte[] GetBytes()
	{
		return bytes;
	}
}
