// Stand-in for OpenTK.Compatibility's Glu class (OpenTK 2.0.0 has none and OpenTK.Compatibility is
// not served): Project and UnProject, handed on to the system's GLU library (glu32 on Windows,
// Debian's libGLU.so.1 through the dllmap in OpenTK.Compatibility.dll.config).
using System.Runtime.InteropServices;

namespace OpenTK.Graphics.OpenGL
{
    public static class Glu
    {
        [DllImport("glu32", EntryPoint = "gluProject")]
        private static extern int gluProject(double objX, double objY, double objZ, double[] model, double[] proj, int[] view, out double winX, out double winY, out double winZ);

        [DllImport("glu32", EntryPoint = "gluUnProject")]
        private static extern int gluUnProject(double winX, double winY, double winZ, double[] model, double[] proj, int[] view, out double objX, out double objY, out double objZ);

        public static int Project(double objX, double objY, double objZ, double[] model, double[] proj, int[] view, out double winX, out double winY, out double winZ)
        {
            return gluProject(objX, objY, objZ, model, proj, view, out winX, out winY, out winZ);
        }

        public static int UnProject(double winX, double winY, double winZ, double[] model, double[] proj, int[] view, out double objX, out double objY, out double objZ)
        {
            return gluUnProject(winX, winY, winZ, model, proj, view, out objX, out objY, out objZ);
        }
    }
}
