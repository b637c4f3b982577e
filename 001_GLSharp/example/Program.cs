/*
 * Loads the MQO model named by the first argument, prints one line per model in its tree, saves it
 * back as MQO and renders it into a PNG. The GameWindow's context must be made current before
 * Draw, because every GL call and the model's DrawScene go to the current context. Save then reads
 * back the same framebuffer, so Draw and Save must run in that order inside the using block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GLSharp;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace GLSharpExample
{
	/// <summary>
	/// GLSharpExample MODEL.mqo SAVED.mqo PICTURE.png: loads a model, prints its tree, saves it
	/// again and draws it into a picture.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			// Exit code 2 reports wrong usage and 0 success.
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: GLSharpExample MODEL.mqo SAVED.mqo PICTURE.png");
				return 2;
			}
			var model = new MeshModel(args[0], Path.GetFileNameWithoutExtension(args[0]), 1f, true, new MeshModel.MQOLoadingParams());
			Print(model);

			model.SaveAsMQOFile(Path.GetFullPath(args[1]), 1f, false);
			Console.WriteLine("saved " + args[1]);

			using (var window = new GameWindow(320, 240, GraphicsMode.Default, "GLSharp", GameWindowFlags.Default, DisplayDevice.Default, 1, 0, GraphicsContextFlags.Default))
			{
				window.MakeCurrent();
				Draw(model, 320, 240);
				Save(320, 240, args[2]);
				// The model is disposed inside the using block, while the window's context is
				// still current, so any GL objects it frees still have their context.
				model.Dispose();
			}
			Console.WriteLine("drawn " + args[2]);
			return 0;
		}

		static void Print(Model model)
		{
			// Each line is indented by two spaces per GetDepth level, so a model at depth 2 gets
			// four spaces.
			foreach (Model m in model.ToModelList())
			{
				// Only MeshModel nodes carry a mesh, so other nodes report 0 vertexes and 0 faces.
				Mesh mesh = m is MeshModel ? ((MeshModel)m).mesh : null;
				// An empty box prints Min as float.MaxValue and Max as float.MinValue.
				AABB box = m.GetAABBEncloseChildren();
				Console.WriteLine("{0}{1}: {2} vertexes, {3} faces, box ({4}) - ({5})", new string(' ', 2 * m.GetDepth()), m.Name,
					mesh == null ? 0 : mesh.Vertexes.Count, mesh == null ? 0 : mesh.Primitives.Count,
					string.Join(" ", box.Min), string.Join(" ", box.Max));
			}
		}

		// Looks at the whole model from the front, lit from the viewer.
		static void Draw(Model model, int width, int height)
		{
			AABB box = model.GetAABBEncloseChildren();
			float[] center = Vector.GetScaled(Vector.GetAdded(box.Min, box.Max), 0.5f);
			// The view is centred on the middle of the box and sized by half its diagonal, with a
			// floor of 1e-3 so a model that is a single point still gets a non-zero view volume.
			// For example, a box from (0,0,0) to (2,2,1) gives center (1,1,0.5), diagonal
			// sqrt(4+4+1) = 3 and radius 1.5.
			float radius = Math.Max(1e-3f, (float)Math.Sqrt(Math.Pow(box.Max[0] - box.Min[0], 2) + Math.Pow(box.Max[1] - box.Min[1], 2) + Math.Pow(box.Max[2] - box.Min[2], 2)) / 2);
			GL.Viewport(0, 0, width, height);
			GL.ClearColor(0.2f, 0.2f, 0.3f, 1f);
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			GL.Enable(EnableCap.DepthTest);
			GL.MatrixMode(MatrixMode.Projection);
			GL.LoadIdentity();
			float aspect = (float)width / height;
			// The vertical half-extent is radius and the horizontal one is scaled by aspect, so
			// 320/240 gives ±1.333·radius. Depth runs from -4·radius to 4·radius, which holds the
			// model's ±radius with room to spare.
			GL.Ortho(-radius * aspect, radius * aspect, -radius, radius, -radius * 4, radius * 4);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			GL.Enable(EnableCap.Light0);
			// Because w is 0, Light0 is directional along +z. It is set while the modelview is
			// still identity, so it stays fixed to the eye rather than moving with the model.
			GL.Light(LightName.Light0, LightParameter.Position, new float[] { 0, 0, 1, 0 });
			// Translating by -center after the light is placed puts the middle of the box at the
			// origin, inside the view volume.
			GL.Translate(-center[0], -center[1], -center[2]);
			model.DrawScene(null);
			// Finish blocks until drawing completes, so ReadPixels in Save sees the whole frame.
			GL.Finish();
		}

		static void Save(int width, int height, string path)
		{
			using (var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				// BGRA bytes match the in-memory layout of Format32bppArgb, and 32-bit rows have
				// no padding, so the pixels copy straight into the locked bitmap.
				GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bits.Scan0);
				bitmap.UnlockBits(bits);
				// GL rows start at the bottom and bitmap rows at the top, so the image is flipped
				// vertically before saving.
				bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
				bitmap.Save(path, ImageFormat.Png);
			}
		}
	}
}
