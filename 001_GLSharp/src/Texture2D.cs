using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// A 2D texture from an image file or an assembly resource. The image is read at once and
	/// handed to OpenGL on the first Bind, so a model loads without a GL context.
	/// </summary>
	public class Texture2D
	{
		Bitmap image;
		int id;

		/// <summary>
		/// The image file path as the model named it; null for a resource.
		/// </summary>
		public string OriginalImageFilePath { get; private set; }

		public bool Mipmap = true;

		//異方性フィルタを有効にするかどうか
		public bool AnisotropicFilter = true;

		//異方性フィルタの強さ
		public float AnisotropicFilterParam = 4f;

		public Texture2D(string imageFilePath)
		{
			image = new Bitmap(imageFilePath);
			OriginalImageFilePath = imageFilePath;
		}

		public Texture2D(Stream stream)
		{
			image = new Bitmap(stream);
		}

		public void Bind()
		{
			if (id == 0)
				Upload();
			GL.BindTexture(TextureTarget.Texture2D, id);
		}

		void Upload()
		{
			id = GL.GenTexture();
			GL.BindTexture(TextureTarget.Texture2D, id);
			BitmapData bits = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, image.Width, image.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bits.Scan0);
			image.UnlockBits(bits);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
			if (Mipmap)
			{
				GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.LinearMipmapLinear);
			}
			else
				GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
			if (AnisotropicFilter)
				GL.TexParameter(TextureTarget.Texture2D, (TextureParameterName)ExtTextureFilterAnisotropic.TextureMaxAnisotropyExt, AnisotropicFilterParam);
		}

		/// <summary>
		/// The texture's image: read back from GL in glFormat once it is there, else the image read
		/// from the file.
		/// </summary>
		public Bitmap ToBitmap(OpenTK.Graphics.OpenGL.PixelFormat glFormat, int bytesPerPixel, System.Drawing.Imaging.PixelFormat format)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height, format);
			if (id == 0)
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.DrawImage(image, 0, 0, image.Width, image.Height);
				return bitmap;
			}
			byte[] pixels = new byte[image.Width * image.Height * bytesPerPixel];
			GL.BindTexture(TextureTarget.Texture2D, id);
			GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
			GL.GetTexImage(TextureTarget.Texture2D, 0, glFormat, PixelType.UnsignedByte, pixels);
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, format);
			for (int y = 0; y < bitmap.Height; y++)
				System.Runtime.InteropServices.Marshal.Copy(pixels, y * bitmap.Width * bytesPerPixel, bits.Scan0 + y * bits.Stride, bitmap.Width * bytesPerPixel);
			bitmap.UnlockBits(bits);
			return bitmap;
		}
	}

	/// <summary>
	/// Textures by file path or resource name, each loaded once, with the loading options of
	/// MQOLoadingParams.
	/// </summary>
	public class TextureDictionaly
	{
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		public bool buildMipMaps = true;
		public bool useAnisotropicFilter = true;
		public float anisotropicFilterParam = 4f;

		public Texture2D this[string imageFilePath]
		{
			get { return Get(imageFilePath, () => new Texture2D(imageFilePath)); }
		}

		public Texture2D this[string resourceName, Assembly assembly]
		{
			get
			{
				return Get(resourceName, () =>
				{
					Stream stream = assembly.GetManifestResourceStream(resourceName);
					if (stream == null)
						throw new FileNotFoundException("リソースが見つかりません。 : " + resourceName, resourceName);
					return new Texture2D(stream);
				});
			}
		}

		Texture2D Get(string key, Func<Texture2D> load)
		{
			Texture2D texture;
			if (!textures.TryGetValue(key, out texture))
			{
				texture = load();
				texture.Mipmap = buildMipMaps;
				texture.AnisotropicFilter = useAnisotropicFilter;
				texture.AnisotropicFilterParam = anisotropicFilterParam;
				textures[key] = texture;
			}
			return texture;
		}
	}
}
