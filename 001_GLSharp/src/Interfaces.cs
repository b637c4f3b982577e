namespace GLSharp
{
	/// <summary>
	/// An owner of an OwnedItemCollection: the collection that holds its items.
	/// </summary>
	public interface IItemCollectionOwner<TItem>
	{
		System.Collections.Generic.ICollection<TItem> ItemCollection { get; }
	}

	/// <summary>
	/// An item of an OwnedItemCollection: the owner it belongs to, or null.
	/// </summary>
	public interface IOwnedItem<TOwner>
	{
		TOwner Owner { get; }
	}

	/// <summary>
	/// An object that can be picked in OpenGL's select mode.
	/// </summary>
	public interface ISelectable
	{
		bool Selectable { get; }
	}

	/// <summary>
	/// Parameters handed by the caller of DrawScene to each model's Draw.
	/// </summary>
	public interface IRenderingParams
	{
	}

	public delegate void ModelEventHandler(Model sender);

	/// <summary>
	/// The axes of a Metasequoia mirror_axis value (1: X, 2: Y, 4: Z; they may be combined).
	/// </summary>
	[System.Flags]
	public enum Axis
	{
		X = 1,
		Y = 2,
		Z = 4,
	}

	/// <summary>
	/// One select-mode hit: the name stack at the hit, from the root's name down to the child
	/// index of each level, as DrawSceneForSelectionMode pushes it, and its depth range.
	/// </summary>
	public class SelectionData
	{
		public int[] names;
		public uint minDepth;
		public uint maxDepth;

		/// <summary>
		/// Reads the hit records of a select buffer filled by OpenGL.
		/// </summary>
		public static SelectionData[] FromSelectBuffer(int[] buffer, int hits)
		{
			var result = new SelectionData[hits];
			for (int i = 0, p = 0; i < hits; i++)
			{
				var hit = new SelectionData();
				hit.names = new int[buffer[p]];
				hit.minDepth = (uint)buffer[p + 1];
				hit.maxDepth = (uint)buffer[p + 2];
				System.Array.Copy(buffer, p + 3, hit.names, 0, hit.names.Length);
				p += 3 + hit.names.Length;
				result[i] = hit;
			}
			return result;
		}
	}
}
