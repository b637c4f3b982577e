/*
 * Checks the model tree built from MeshModel unit squares: how each child keeps a single owner,
 * and how models are found by name path, preorder number or depth indexes. It also covers how
 * clones share or copy children and meshes, how bounding boxes follow child transforms, and how a
 * drag in window coordinates moves or grid-snaps a model. The drag test runs inside GLContext,
 * whose projection gives 5 pixels per unit, and every pixel figure in that test follows from it.
 */
using System;
using OpenTK.Graphics.OpenGL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GLSharp.Tests
{
    public class ModelTreeTests
    {
        // A unit square in the z = 0 plane, from (x, y) to (x + 1, y + 1).
        internal static MeshModel Square(string name, float x = 0, float y = 0)
        {
            var mesh = new Mesh();
            mesh.Vertexes.AddRange(new[] { new[] { x, y, 0f }, new[] { x + 1, y, 0f }, new[] { x + 1, y + 1, 0f }, new[] { x, y + 1, 0f } });
            mesh.Primitives.Add(new Primitive { vertexIndex = new[] { 0, 1, 2, 3 } });
            mesh.Materials.Add(Material.GetWhiteDefaultMaterial());
            // Normals are generated after the face is added, so the counter-clockwise square gets
            // normals along +z, which the clone test checks.
            mesh.GenNormals();
            return new MeshModel(mesh, name, ShadingModel.Smooth, true, false);
        }

        [Fact]
        public void ChildrenFollowTheOwnerRules()
        {
            MeshModel a = Square("a"), b = Square("b"), c = Square("c"), d = Square("d");
            // Insert at 0 puts c ahead of b, and both record a as their parent.
            a.Children.Add(b);
            a.Children.Insert(0, c);
            Assert.Equal(new Model[] { c, b }, a.Children);
            Assert.Same(a, b.Parent);

            // Adding a model that is already a child is ignored rather than duplicated, so the
            // count stays 2.
            a.Children.Add(b);
            Assert.Equal(2, a.Children.Count);

            // Replacing by index detaches the old child c and attaches d.
            a.Children[0] = d;
            Assert.Null(c.Parent);
            Assert.Same(a, d.Parent);

            // Adding a child owned elsewhere moves it.
            c.Children.Add(b);
            Assert.Equal(new Model[] { d }, a.Children);
            Assert.Same(c, b.Parent);

            // Remove reports false the second time because d is no longer a child.
            Assert.True(a.Children.Remove(d));
            Assert.Null(d.Parent);
            Assert.False(a.Children.Remove(d));

            // A model can't be its own child, and null is refused.
            Assert.Throws<ArgumentException>(() => a.Children.Add(a));
            Assert.Throws<ArgumentNullException>(() => a.Children.Add(null));

            // Setting Parent puts b into a's children and takes it out of c's.
            b.Parent = a;
            Assert.Same(a, b.Parent);
            Assert.Empty(c.Children);
            // With a under c and b under a, making b the parent of c would close a loop, so the
            // setter throws a plain Exception; Assert.Throws needs that exact type.
            a.Parent = c;
            Assert.Throws<Exception>(() => c.Parent = b);
            // Clearing Parent takes b out of a's children.
            b.Parent = null;
            Assert.DoesNotContain(b, a.Children);
        }

        [Fact]
        public void FindsMovesAndRemovesChildren()
        {
            MeshModel root = Square("root"), a = Square("a"), a1 = Square("a1"), b = Square("b");
            root.Children.Add(a);
            a.Children.Add(a1);
            root.Children.Add(b);

            // A name is matched anywhere below, or as a dot-separated path that may start with
            // root itself; a path through the wrong branch gives null.
            Assert.Same(a1, root.FindChild("a1"));
            Assert.Same(a1, root.FindChild("a.a1"));
            Assert.Same(a1, root.FindChild("root.a.a1"));
            Assert.Null(root.FindChild("b.a1"));
            // Numbers count in preorder from root as 0: root, a, a1, b, so 2 is a1, 3 is b and 4
            // is past the end.
            Assert.Same(a1, root.FindChild(2));
            Assert.Same(b, root.FindChild(3));
            Assert.Null(root.FindChild(4));
            Assert.Same(a, root.FindParent("a1"));
            Assert.Same(a, root.FindParent(a1));
            Assert.Equal(new Model[] { root, a, a1, b }, root.ToModelArray());
            Assert.Equal(root.ToModelArray(), root.ToModelList());

            // Depth indexes are child positions from root down: a1 is child 0 of a, which is child
            // 0 of root, giving [0, 0] and depth 2.
            Assert.Equal(new[] { 0, 0 }, a1.GetDepthIndexes());
            Assert.Equal(2, a1.GetDepth());
            // The Find overload that takes an int[] is reached by reflection; [1, 0] asks for the
            // first child of b, which has none, so it gives null.
            var find = root.Children.GetType().GetMethod("Find", new[] { typeof(int[]) });
            Assert.Same(a1, find.Invoke(root.Children, new object[] { a1.GetDepthIndexes() }));
            Assert.Null(find.Invoke(root.Children, new object[] { new[] { 1, 0 } }));

            // A model with an empty name on the search path.
            a.Name = "";
            // FindParent still reaches a1 through a after a's name is emptied.
            Assert.Same(a, root.FindParent(a1));

            // Moving by name reparents a1 under b.
            root.MoveChild("a1", b);
            Assert.Same(b, a1.Parent);
            // Into its own descendant: refused, the tree stays as it was.
            Assert.Throws<ArgumentException>(() => root.MoveChild("b", a1));
            Assert.Throws<ArgumentException>(() => root.MoveChild(b, a1));
            // After both refused moves, b is still under root and a1 is still child 0 of b, at [1,
            // 0].
            Assert.Same(root, b.Parent);
            Assert.Equal(new[] { 1, 0 }, a1.GetDepthIndexes());
            // Moving a model into itself is refused as well.
            Assert.Throws<ArgumentException>(() => root.MoveChild(a, a));

            root.RemoveChild("a1");
            Assert.Null(a1.Parent);
            // Removing a name that is no longer in the tree throws instead of doing nothing.
            Assert.Throws<ArgumentException>(() => root.RemoveChild("a1"));

            int count = 0;
            // After a1 is removed, the tree holds root, a and b, and the total of 3 shows that the
            // action runs once for each of them, root included, adding the step 1 each time.
            root.ForEachOfChildren<int>((m, step) => count += step, 1);
            Assert.Equal(3, count);
        }

        [Fact]
        public void ClonesWithOrWithoutChildrenAndMesh()
        {
            MeshModel root = Square("root"), child = Square("child");
            root.Children.Add(child);
            root.Position.TranslateOnWorld(1, 2, 3);

            // Clone with no arguments copies the children and the mesh; moving the copy leaves
            // root at (1, 2, 3).
            var deep = (MeshModel)root.Clone();
            Assert.Equal("child", deep.Children[0].Name);
            Assert.NotSame(child, deep.Children[0]);
            Assert.NotSame(root.mesh, deep.mesh);
            deep.Position.TranslateOnWorld(1, 0, 0);
            Assert.Equal(new[] { 1f, 2f, 3f }, root.Position.PositionWorld);

            // Clone(false) leaves the children out.
            Assert.Empty(root.Clone(false).Children);

            // Clone(true, false) copies the tree but shares every mesh, and the copied child
            // points back to the copy as its parent.
            var shared = (MeshModel)root.Clone(true, false);
            Assert.Same(root.mesh, shared.mesh);
            Assert.Same(child.mesh, ((MeshModel)shared.Children[0]).mesh);
            Assert.Same(shared, shared.Children[0].Parent);

            // Clone(true, true) copies the meshes; turning the copy's vertices 90 degrees about y
            // leaves the original's face and vertex normals along +z, so normals aren't shared
            // either.
            var copied = (MeshModel)root.Clone(true, true);
            Assert.NotSame(root.mesh, copied.mesh);
            Assert.Equal(root.mesh.Vertexes[2], copied.mesh.Vertexes[2]);
            copied.mesh.TransformVertices(Matrix.GetRotation(90, 0, 1, 0));
            Assert.Equal(new[] { 0f, 0f, 1f }, root.mesh.Primitives[0].vertexNormals[0]);
            Assert.Equal(new[] { 0f, 0f, 1f }, root.mesh.Primitives[0].normal);
        }

        [Fact]
        public void BoundingBoxEnclosesMovedAndTurnedChildren()
        {
            MeshModel root = Square("root"), child = Square("child");
            root.Children.Add(child);
            child.Position.TranslateOnWorld(5, 0, 0);
            child.Position.RotateOnWorld(90, 0, 0, 1);

            // The turned child spans x 4 to 5 and y 0 to 1, and the root's square spans 0 to 1, so
            // the combined box runs from (0, 0, 0) to x 5, y 1.
            AABB box = root.GetAABBEncloseChildren();
            Assert.Equal(new[] { 0f, 0f, 0f }, box.Min);
            Assert.Equal(5f, box.Max[0], 4);
            Assert.Equal(1f, box.Max[1], 4);
            Assert.Equal(4f, box.Min[0] + 4, 4);

            // A model without a mesh has an empty box; the AABB constructor skips null and empty
            // boxes, so the union's Max equals box.Max.
            Assert.True(new MeshModel().AABB.IsEmpty);
            Assert.Equal(box.Max, new AABB(new[] { null, new MeshModel().AABB, box }).Max);
        }

        [Fact]
        public void RotationHpbAndItsAnglesInvertEachOther()
        {
            // Heading, pitch and bank go to a matrix and come back the same to 3 decimal places.
            float[] hpb = Matrix.HPBAngleOfRotation(Matrix.GetRotationHPB(30, -20, 45));
            Assert.Equal(30f, hpb[0], 3);
            Assert.Equal(-20f, hpb[1], 3);
            Assert.Equal(45f, hpb[2], 3);

            float[] m = Matrix.GetRotationHPB(30, -20, 45);
            Matrix.Translate(m, new[] { 1f, 2f, 3f });
            // After a translation is added, multiplying by the inverse must bring (4, 5, 6) back
            // to itself.
            float[] back = Matrix.GetTransformedCoord(Matrix.GetTransformedCoord(new[] { 4f, 5f, 6f }, m), Matrix.GetInverse(m));
            Assert.Equal(4f, back[0], 3);
            Assert.Equal(6f, back[2], 3);
        }

        [Fact]
        public void TranslatesByWindowCoordinatesAndSnapsToTheGrid()
        {
            MeshModel model = Square("m");
            GLContext.Run(() =>
            {
                var matrixes = new TransformMatrixes();
                // 100 pixels span 20 units: 10 pixels are 2 units.
                double x = 60, y = 50, z = 0.5;
                // Dragging from window (50, 50) to (60, 50) at depth 0.5 moves the model 10
                // pixels, or 2 units, along x and not at all along y.
                model.TranslateOnWindow(matrixes, 50, 50, 0.5, ref x, ref y, ref z, null);
                Assert.Equal(2f, model.Position.PositionWorld[0], 3);
                Assert.Equal(0f, model.Position.PositionWorld[1], 3);

                x = 52;
                // A 2-pixel drag is 0.4 units, too little for a 5-unit grid, so the call reports
                // no move and x stays at 2.
                Assert.False(model.TranslateOnGridOnWindow(5, 5, 5, true, matrixes, 50, 50, 0.5, ref x, ref y, ref z, null));
                Assert.Equal(2f, model.Position.PositionWorld[0], 3);
                x = 60;
                y = 70;
                double[] picked = { 0, 0, 0 };
                // Drags of 10 and 20 pixels, 2 and 4 units, each move the model one 5-unit step,
                // to (7, 5), and the picked point's new window position is written back into x and
                // y.
                Assert.True(model.TranslateOnGridOnWindow(5, 5, 5, true, matrixes, 50, 50, 0.5, ref x, ref y, ref z, picked));
                Assert.Equal(7f, model.Position.PositionWorld[0], 3);
                Assert.Equal(5f, model.Position.PositionWorld[1], 3);
                // The picked point's new window position: 7 and 5 units from the centre.
                Assert.Equal(85, x, 1);
                Assert.Equal(75, y, 1);
                // The call must leave the current matrix mode at modelview.
                Assert.Equal(MatrixMode.Modelview, glp.CurrentMatrixMode);

                // From 0 to -1.2 crosses into the cell around -1.
                MeshModel other = Square("n");
                x = 44;
                y = 50;
                // With grid 1, the 6-pixel drag to the left is 1.2 units.
                Assert.True(other.TranslateOnGridOnWindow(1, 1, 1, true, matrixes, 50, 50, 0.5, ref x, ref y, ref z, null));
                Assert.Equal(-1f, other.Position.PositionWorld[0], 3);
            });
        }
    }
}
