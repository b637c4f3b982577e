/*
 * Wraps one GL display list id: NewList and EndList record commands into it, CallList replays
 * them, and ReGenList or Dispose delete it. An id of 0 means no list, so a second Dispose does
 * nothing.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// One OpenGL display list, named after its model.
	/// </summary>
	public class DisplayList : IDisposable
	{
		uint id;

		public string Name { get; private set; }

		//新しいリストを生成します。
		public DisplayList(string name)
		{
			Name = name;
			id = (uint)GL.GenLists(1);
		}

		//今のリストを解放して、指定したリストに置き換えます。
		public void ReGenList(uint newId)
		{
			if (id != 0)
				GL.DeleteLists(id, 1);
			id = newId;
		}

		public void NewList(ListMode mode)
		{
			GL.NewList(id, mode);
		}

		public void EndList()
		{
			GL.EndList();
		}

		public void CallList()
		{
			GL.CallList(id);
		}

		public void Dispose()
		{
			if (id != 0)
				GL.DeleteLists(id, 1);
			id = 0;
		}
	}
}
