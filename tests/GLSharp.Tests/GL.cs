/*
 * Gives each drawing test a fixed 100x100 viewport and an orthographic projection from -10 to 10
 * on every axis, with identity modelview, before calling draw.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace GLSharp.Tests
{
    // One hidden 100x100 window with a compatibility-profile context, made current only while a
    // test draws.
    static class GLContext
    {
        static GameWindow window;

        public static void Run(Action draw)
        {
            if (window == null)
                window = new GameWindow(100, 100, GraphicsMode.Default, "tests", GameWindowFlags.Default, DisplayDevice.Default, 1, 0, GraphicsContextFlags.Default);
            window.MakeCurrent();
            try
            {
                GL.Viewport(0, 0, 100, 100);
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                // With 100 pixels across 20 units, each pixel covers 0.2 units, so pixel 60 lies
                // at x = 2.
                GL.Ortho(-10, 10, -10, 10, -10, 10);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                draw();
            }
            finally
            {
                window.Context.MakeCurrent(null);
            }
        }
    }
}
