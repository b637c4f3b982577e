/*
 * Loads, saves and draws Metasequoia .mqo files through MeshModel. Write builds each file from the
 * constant pieces in a temporary directory for the test instance, and can append objects whose
 * vertexes are raw floats. The constructor also places a 2x2 texture in that directory. Loading is
 * checked by inspecting the resulting tree, and saving by loading the saved file back and
 * comparing the two trees model by model. The drawing test runs inside GLContext and reads single
 * pixels to check faces, wireframe, selection hits, vertex buffer and client array paths, display
 * list disposal and textures.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace GLSharp.Tests
{
    public class MqoTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, so tests never see each other's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "glsharp-tests-" + Guid.NewGuid().ToString("N"));
        static readonly MeshModel.MQOLoadingParams options = new MeshModel.MQOLoadingParams();

        const string Header = "Metasequoia Document\nFormat Text Ver 1.0\n\n";
        /// <summary>
        /// Two materials, at index 0 "plain" and index 1 "tex"; "tex" turns on vertex colours and
        /// names a texture relative to the .mqo file.
        /// </summary>
        const string Materials = "Material 2 {\n" +
            "\t\"plain\" col(1.000 0.000 0.000 1.000) dif(0.800) amb(0.600) emi(0.000) spc(0.000) power(5.00)\n" +
            "\t\"tex\" vcol(1) col(1.000 1.000 1.000 1.000) dif(0.800) amb(0.600) emi(0.000) spc(0.000) power(5.00) tex(\"t.png\")\n}\n";
        /// <summary>
        /// A single triangle at depth 0 that uses material 1, with UVs and one colour for each
        /// corner.
        /// </summary>
        const string Parent = "Object \"parent\" {\n\tdepth 0\n\tscale 1 1 1\n\tvertex 3 {\n\t\t0 0 0\n\t\t1 0 0\n\t\t0 1 0\n\t}\n" +
            "\tface 1 {\n\t\t3 V(0 1 2) M(1) UV(0 0 1 0 0 1) COL(4278190335 4278255360 4294901760)\n\t}\n}\n";
        /// <summary>
        /// Depth 1 nests this object under the object before it; it has a mirror setting and two
        /// faces, the second without M().
        /// </summary>
        const string Child = "Object \"child\" {\n\tdepth 1\n\tmirror 1\n\tmirror_axis 1\n\tvertex 3 {\n\t\t1 0 0\n\t\t2 0 0\n\t\t1 1 0\n\t}\n" +
            "\tface 2 {\n\t\t3 V(0 1 2) M(0)\n\t\t3 V(2 1 0)\n\t}\n}\n";

        public MqoTests()
        {
            Directory.CreateDirectory(dir);
            // t.png is the texture that the "tex" material names, placed beside the files.
            using (var image = new Bitmap(2, 2))
                image.Save(Path.Combine(dir, "t.png"));
        }

        public void Dispose()
        {
            // The ignore-texture flag is static, so a test that sets it must have it reset before
            // the next test runs.
            MeshModel.IgnoreMQOTextureFileLoadException = false;
        }

        // Writes an .mqo file; each binary object holds its three vertexes in a Vector chunk.
        string Write(string name, string body, int binaryObjects = 0)
        {
            string path = Path.Combine(dir, name);
            using (var stream = File.Create(path))
            {
                byte[] text = Encoding.UTF8.GetBytes(Header + body);
                stream.Write(text, 0, text.Length);
                // Binary objects follow the text objects and come before Eof.
                for (int n = 0; n < binaryObjects; n++)
                {
                    // [36] is the chunk's byte count: three vertexes of three 4-byte floats.
                    byte[] head = Encoding.UTF8.GetBytes("Object \"bin\" {\n\tdepth 0\n\tBVertex 3 {\n\t\tVector 3 [36]\n");
                    stream.Write(head, 0, head.Length);
                    // BitConverter writes each float in the machine's byte order.
                    foreach (float f in new float[] { 0, 0, 5, 1, 0, 5, 0, 1, 5 })
                        stream.Write(BitConverter.GetBytes(f), 0, 4);
                    byte[] tail = Encoding.UTF8.GetBytes("\n\t}\n\tface 1 {\n\t\t3 V(0 1 2) M(0)\n\t}\n}\n");
                    stream.Write(tail, 0, tail.Length);
                }
                byte[] eof = Encoding.UTF8.GetBytes("Eof\n");
                stream.Write(eof, 0, eof.Length);
            }
            return path;
        }

        static MeshModel Load(string path, float scale = 1f)
        {
            return new MeshModel(path, "root", scale, true, options);
        }

        [Fact]
        public void LoadsMaterialsNestedObjectsFacesMirrorAndBinaryVertexes()
        {
            // Two binary chunks of the same count close together: each is read once.
            string path = Write("a.mqo", Materials + Parent + Child, 2);
            // Loading runs on a worker task with a 30-second limit, so a load that never finishes
            // fails the test instead of stopping the run.
            Task<MeshModel> loading = Task.Run(() => Load(path, 2f));
            Assert.True(loading.Wait(TimeSpan.FromSeconds(30)));
            MeshModel root = loading.Result;

            // The root is a Carrier; "child" at depth 1 sits under "parent", which leaves three
            // children directly under root.
            Assert.True(root.Carrier);
            Assert.Equal(new[] { "parent", "bin", "bin" }, new[] { root.Children[0].Name, root.Children[1].Name, root.Children[2].Name });
            Assert.Equal(3, root.Children.Count);
            var parent = (MeshModel)root.Children[0];
            var child = (MeshModel)parent.Children[0];
            var bin = (MeshModel)root.Children[1];

            Primitive face = parent.mesh.Primitives[0];
            // vertexIndex comes back in the reverse of the file's V(0 1 2) order.
            Assert.Equal(new[] { 2, 1, 0 }, face.vertexIndex);
            Assert.Equal(new[] { 0f, 0f }, face.uv[0]);
            Assert.Equal(new[] { 0f, 1f }, face.uv[2]);
            Assert.Equal(new[] { 0f, 0f, 1f, 1f }, face.vertexColor[0]);
            Assert.Equal(new[] { 1f, 0f, 0f, 1f }, face.vertexColor[2]);
            // M(1) selects "tex", whose texture path is kept as written in the file.
            Material textured = parent.mesh.Materials[face.material];
            Assert.Equal("tex", textured.Name);
            Assert.True(textured.vertexColor);
            Assert.Equal("t.png", textured.texture.OriginalImageFilePath);
            // power(5.00) in the file comes out as shininess 6.4.
            Assert.Equal(6.4f, textured.shininess, 4);

            // Scaled by 2; mirrored across x = 0; the face without M() gets the white default.
            Assert.Equal(new[] { 2f, 0f, 0f }, parent.mesh.Vertexes[1]);
            // Mirroring doubles the child's 3 vertexes to 6 and its 2 faces to 4; its largest x,
            // 2, scaled by 2 and mirrored, lands at -4, the box's minimum.
            Assert.Equal(6, child.mesh.Vertexes.Count);
            Assert.Equal(4, child.mesh.Primitives.Count);
            Assert.Equal(-4f, child.AABB.Min[0]);
            // The face with M(0) uses "plain", and the face without M() uses the white default as
            // the second material.
            Assert.Equal(new[] { "plain", "default" }, new[] { child.mesh.Materials[0].Name, child.mesh.Materials[1].Name });

            // Binary vertex (0, 1, 5) scaled by 2 is (0, 2, 10); ScaleVertexesWithChildren then
            // doubles z on every mesh in the tree, giving 20.
            Assert.Equal(3, bin.mesh.Vertexes.Count);
            Assert.Equal(new[] { 0f, 2f, 10f }, bin.mesh.Vertexes[2]);
            root.ScaleVertexesWithChildren(1, 1, 2);
            Assert.Equal(new[] { 0f, 2f, 20f }, bin.mesh.Vertexes[2]);

            // This constructor reads cube.mqo embedded in the test assembly; its first object has
            // 8 vertexes.
            MeshModel resource = new MeshModel(typeof(MqoTests).Assembly, "cube.mqo", "cube", 1f, true, options);
            Assert.Equal(8, ((MeshModel)resource.Children[0]).mesh.Vertexes.Count);
        }

        [Fact]
        public void RejectsBadFilesAndMissingTextures()
        {
            // The working directory is recorded so the test can check that failed loads leave it
            // unchanged.
            string current = Environment.CurrentDirectory;
            Assert.Throws<FileNotFoundException>(() => Load(Path.Combine(dir, "none.mqo")));
            string notMqo = Path.Combine(dir, "x.mqo");
            File.WriteAllText(notMqo, "hello\n");
            // A file without the Metasequoia header throws a plain Exception, the exact type
            // Assert.Throws requires.
            Assert.Throws<Exception>(() => Load(notMqo));
            // With no Material block, M(7) points at a material that doesn't exist, which the
            // loader rejects as FileLoadException.
            string badIndex = Write("bad.mqo", Parent.Replace("M(1)", "M(7)"));
            Assert.Throws<FileLoadException>(() => Load(badIndex));
            Assert.Equal(current, Environment.CurrentDirectory);

            // Once t.png is gone, a file that names it fails with FileNotFoundException unless the
            // static flag is set; with the flag set, the material loads without a texture.
            File.Delete(Path.Combine(dir, "t.png"));
            string noTexture = Write("notex.mqo", Materials + Parent);
            Assert.Throws<FileNotFoundException>(() => Load(noTexture));
            MeshModel.IgnoreMQOTextureFileLoadException = true;
            Assert.Null(((MeshModel)Load(noTexture).Children[0]).mesh.Materials[0].texture);
        }

        [Fact]
        public void SavedFileLoadsBackWithTheSameObjectsAndFaces()
        {
            // Several subtrees: A(A1), B(B1), C(C1), D.
            string trees = "";
            // Each pass renames the parent and the child, so every name in the file stays
            // distinct.
            foreach (string name in new[] { "A", "B", "C" })
                trees += Parent.Replace("parent", name) + Child.Replace("child", name + "1");
            MeshModel root = Load(Write("a.mqo", Materials + trees + Parent.Replace("parent", "D")));
            string saved = Path.Combine(dir, "saved.mqo");
            // Saving also writes the texture beside the file as saved_tex0.png.
            root.SaveAsMQOFile(saved, 1f, true);
            Assert.True(File.Exists(Path.Combine(dir, "saved_tex0.png")));

            MeshModel back = Load(saved);
            // Both lists are in the same tree order, so models are matched by position; the root
            // at 0 is made by the loader and skipped.
            List<Model> before = root.ToModelList(), after = back.ToModelList();
            Assert.Equal(before.Count, after.Count);
            for (int i = 1; i < before.Count; i++)
            {
                Mesh a = ((MeshModel)before[i]).mesh, b = ((MeshModel)after[i]).mesh;
                Assert.Equal(before[i].Name, after[i].Name);
                Assert.Equal(before[i].GetDepth(), after[i].GetDepth());
                // Vertexes must match exactly, which holds because saving and reloading both use
                // scale 1.
                Assert.Equal(a.Vertexes, b.Vertexes);
                Assert.Equal(a.Primitives.Count, b.Primitives.Count);
                for (int j = 0; j < a.Primitives.Count; j++)
                {
                    Assert.Equal(a.Primitives[j].vertexIndex, b.Primitives[j].vertexIndex);
                    Assert.Equal(a.Primitives[j].vertexColor, b.Primitives[j].vertexColor);
                    Material ma = a.Materials[a.Primitives[j].material], mb = b.Materials[b.Primitives[j].material];
                    Assert.Equal(ma.Name, mb.Name);
                    Assert.Equal(ma.shininess, mb.shininess, 4);
                    Assert.Equal(ma.vertexColor, mb.vertexColor);
                }
            }
            // Root plus seven objects: A, A1, B, B1, C, C1 and D.
            Assert.Equal(8, after.Count);
            // The reloaded first object still has its texture, so the saved material points at an
            // image that exists.
            Assert.NotNull(((MeshModel)after[1]).mesh.Materials[0].texture);
            // A relative path is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => root.SaveAsMQOFile("relative.mqo", 1f, false));
        }

        static int[] Pixel(int x, int y)
        {
            byte[] rgba = new byte[4];
            // ReadPixels counts from the bottom-left corner, so y grows upward as in the
            // projection; only red, green and blue are returned.
            GL.ReadPixels(x, y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
            return new int[] { rgba[0], rgba[1], rgba[2] };
        }

        [Fact]
        public void DrawsFacesOrWireframeAndPicksTheHitChild()
        {
            // Two red squares: (1, 1)-(3, 3) and (-3, -3)-(-1, -1), 100 pixels for 20 units.
            MeshModel root = ModelTreeTests.Square("root"), right = ModelTreeTests.Square("right"), left = ModelTreeTests.Square("left");
            // Making the root a Carrier keeps its own square out of the picture: pixel (50, 50),
            // which that square would cover, stays black later on.
            root.Carrier = true;
            root.Children.Add(right);
            root.Children.Add(left);
            right.Position.TranslateOnWorld(1, 1, 0);
            left.Position.TranslateOnWorld(-3, -3, 0);
            foreach (MeshModel m in new[] { right, left })
            {
                m.Lighting = false;
                m.DisplayListEnabled = true;
                m.mesh.Materials[0] = new Material("red", 1, 0, 0, 1, 1, 1, 0, 0, 5);
                // Each unit square is doubled to 2x2 in x and y before being drawn at its
                // position.
                m.mesh.ScaleVertexes(2, 2, 1);
            }
            int[] black = { 0, 0, 0 };
            GLContext.Run(() =>
            {
                GL.ClearColor(0, 0, 0, 1);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                root.DrawScene(null);
                // Pixel 60 is x = 2, inside the right square; pixel 45 is just right of the left
                // square's edge at x = -1.
                Assert.Equal(new[] { 255, 0, 0 }, Pixel(60, 60));
                Assert.Equal(black, Pixel(45, 60));
                // With display lists on, drawing builds the right square's list.
                Assert.True(right.Listed);

                root.SetShowFaceWithChildren(false);
                root.SetShowWireFrameWithChildren(true, 1f, false, false, true);
                // Faces off and wireframe on; the lists are rebuilt so the new settings are drawn.
                root.ReGenListWithChildren(null);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                root.DrawScene(null);
                Assert.Equal(black, Pixel(60, 60));
                // The right square's edge at x = 1 falls near pixel 55, so a white line on any of
                // 54 to 56 passes.
                Assert.Contains(new[] { 255, 255, 255 }, new[] { Pixel(54, 60), Pixel(55, 60), Pixel(56, 60) });

                // Select mode around the middle of the left square.
                root.SetShowFaceWithChildren(true);
                root.ReGenListWithChildren(null);
                int[] buffer = new int[64];
                // GL keeps the selection buffer's address until RenderMode switches back to
                // Render, so the array is pinned until then.
                GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                GL.SelectBuffer(buffer.Length, buffer);
                GL.RenderMode(RenderingMode.Select);
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                // A 0.2-unit window around (-2, -2), the middle of the left square, so only that
                // square can be hit.
                GL.Ortho(-2.1, -1.9, -2.1, -1.9, -10, 10);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.InitNames();
                // Selection names need a non-empty name stack, which InitNames and one PushName
                // provide.
                GL.PushName(0);
                root.DrawSceneForSelectionMode(null, 0);
                // Leaving select mode returns the hit count and fills buffer, after which the pin
                // is released.
                int hits = GL.RenderMode(RenderingMode.Render);
                pin.Free();
                SelectionData[] data = SelectionData.FromSelectBuffer(buffer, hits);
                Assert.Single(data);
                // GettHitObject maps the single hit record back to the left model.
                Assert.Same(left, root.GettHitObject(data[0]));

                // Vertexes from a vertex buffer, and without display lists.
                right.mesh.VertexDataSource = Mesh.VertexDataMode.VertexBuffer;
                left.mesh.VertexDataSource = Mesh.VertexDataMode.VertexPointer;
                root.ReGenListWithChildren(null);
                right.DisplayListEnabled = false;
                // Restores the 20-unit projection that the selection pass replaced.
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.Ortho(-10, 10, -10, 10, -10, 10);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                root.DrawScene(null);
                Assert.Equal(new[] { 255, 0, 0 }, Pixel(60, 60));
                // Pixel 40 is x = -2, inside the left square.
                Assert.Equal(new[] { 255, 0, 0 }, Pixel(40, 40));
                Assert.Equal(black, Pixel(50, 50));

                // Scaling reaches the buffer and the client array that are drawn.
                right.mesh.ScaleVertexes(0.5f, 0.5f, 1);
                left.mesh.ScaleVertexes(0.5f, 0.5f, 1);
                root.ReGenListWithChildren(null);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                root.DrawScene(null);
                Assert.Equal(new[] { black, new[] { 255, 0, 0 } }, new[] { Pixel(62, 62), Pixel(57, 57) });
                Assert.Equal(new[] { black, new[] { 255, 0, 0 } }, new[] { Pixel(42, 42), Pixel(37, 37) });

                // The list id is a private field, read by reflection so the test can check that
                // Dispose deletes the GL list.
                uint list = (uint)typeof(DisplayList).GetField("id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(left.DisplayList);
                Assert.True(GL.IsList(list));
                // Disposing the root disposes its children and empties Children.
                root.Dispose();
                Assert.False(GL.IsList(list));
                Assert.True(left.IsDisposed);
                Assert.Empty(root.Children);

                // A green texture whose first drawing is a selection pass.
                string green = Path.Combine(dir, "green.png");
                using (var image = new Bitmap(2, 2))
                {
                    using (Graphics g = Graphics.FromImage(image))
                        g.Clear(Color.Lime);
                    image.Save(green);
                }
                MeshModel textured = ModelTreeTests.Square("textured");
                textured.Lighting = false;
                textured.DisplayListEnabled = true;
                textured.mesh.Materials[0] = new Material("green", 1, 1, 1, 1, 1, 1, 0, 0, 5, new Texture2D(green));
                textured.DrawSceneForSelectionMode(null, 0);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                textured.DrawScene(null);
                // Pixel 52 is x = 0.4 and y = 0.4, inside the square, and with lighting off the
                // texture's green shows.
                Assert.Equal(new[] { 0, 255, 0 }, Pixel(52, 52));
            });
        }
    }
}
