/*
 * Keeps a list of items whose Owner tracks their membership in the list. Adds pass through
 * CheckItemOwnerToAdd, which rejects null and the owner itself and skips items this owner already
 * holds. SetItemOwnerToAdd then takes the item out of its previous owner's ItemCollection before
 * the subclass's SetItemOwner assigns the new owner. Removals set the owner to null. Mutations
 * raise the protected AddItem or RemoveItem events after the ownership change. The other
 * List-style members pass straight to the inner list and leave ownership alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	public abstract partial class OwnedItemCollection<TOwner, TItem> : IList<TItem>
		where TOwner : class, IItemCollectionOwner<TItem>
		where TItem : class, IOwnedItem<TOwner>
	{
		#region parameters
		/// <summary>
		/// Backing storage. Only the IList and ICollection mutators change ownership or raise
		/// events; the List-style helpers below reorder or read it silently.
		/// </summary>
		private List<TItem> list = new List<TItem>();

		private TOwner owner = null;
		public TOwner Owner
		{
			get
			{
				return this.owner;
			}
			// Moves every held item to the new owner, in place, without raising events; setting
			// the same owner again returns before touching the items.
			set
			{
				if (value == this.owner)
				{
					return;
				}
				this.owner = value;
				foreach (TItem item in this)
				{
					this.SetItemOwner(item, this.owner);
				}
			}
		}
		#endregion

		#region constructor
		public OwnedItemCollection(TOwner owner)
		{
			this.owner = owner;
		}
		#endregion

		#region ItemOwner control
		protected abstract void SetItemOwner(TItem item, TOwner owner);

		/// <summary>
		/// Returns false when the item's owner is already this collection's owner, and callers then
		/// do nothing, so adding an item a second time is a silent no-op. The object casts compare
		/// references, because TItem and TOwner are unrelated type parameters.
		/// </summary>
		private bool CheckItemOwnerToAdd(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if ((object)item == (object)this.owner)
			{
				throw new ArgumentException("item and item's owner is same. item can't be owned by itself.", "item");
			}
			if (item.Owner == this.owner)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Removing from the previous owner's collection runs its Remove, which nulls the owner and
		/// raises that collection's RemoveItem before this collection assigns itself as owner.
		/// </summary>
		private void SetItemOwnerToAdd(TItem item)
		{
			if (item.Owner != null)
			{
				TOwner parent = item.Owner;
				parent.ItemCollection.Remove(item);
			}
			this.SetItemOwner(item, this.owner);
		}
		#endregion

		#region AddItem event
		private OwndItemCollectionEventHandler add_item_event;
		protected event OwndItemCollectionEventHandler AddItem
		{
			// Synchronized makes the add and remove accessors lock on the collection instance
			// while the handler chain is combined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.add_item_event += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.add_item_event -= value;
			}
		}
		/// <summary>
		/// index is the item's position after the insertion, for example 3 when Add appends to a
		/// list of three items.
		/// </summary>
		protected virtual void OnAddItem(TItem item, int index)
		{
			if (this.add_item_event == null)
			{
				return;
			}
			this.add_item_event(this, new OwndItemCollectionEventArgs(item, index));
		}
		#endregion

		#region RemoveItem event
		private void SetItemOwnerToRemove(TItem item)
		{
			this.SetItemOwner(item, null);
		}



		private OwndItemCollectionEventHandler remove_item_event;
		protected event OwndItemCollectionEventHandler RemoveItem
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.remove_item_event += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.remove_item_event -= value;
			}
		}
		protected virtual void OnRemoveItem(TItem item)
		{
			if (this.remove_item_event == null)
			{
				return;
			}
			// Removal events carry -1 because no position is passed for removed items.
			this.remove_item_event(this, new OwndItemCollectionEventArgs(item, -1));
		}

		public class OwndItemCollectionEventArgs : EventArgs
		{
			private TItem target;
			private int index;
			public OwndItemCollectionEventArgs(TItem item, int index)
			{
				this.target = item;
				this.index = index;
			}

			public TItem Target
			{
				get
				{
					return this.target;
				}
			}
			public int Index
			{
				get
				{
					return this.index;
				}
			}
		}

		public delegate void OwndItemCollectionEventHandler(object sender, OwndItemCollectionEventArgs e);
		#endregion
	}
	public abstract partial class OwnedItemCollection<TOwner, TItem> : IList<TItem>
	{
		#region List<TItem>

		#region IList<TItem> Members
		public int IndexOf(TItem item)
		{
			return this.list.IndexOf(item);
		}
		public void Insert(int index, TItem item)
		{
			if (!this.CheckItemOwnerToAdd(item))
			{
				return;
			}
			// A bad index throws before the item leaves its previous owner.
			if (index < 0 || index > this.list.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			// Index can equal Count, which appends; the item is detached from its old owner only
			// after the index check passes.
			this.SetItemOwnerToAdd(item);
			this.list.Insert(index, item);

			this.OnAddItem(item, index);
		}
		/// <summary>
		/// The item is read before removal so its owner can be cleared afterwards; an invalid index
		/// throws from the list before anything changes.
		/// </summary>
		public void RemoveAt(int index)
		{
			TItem item = this.list[index];
			this.list.RemoveAt(index);
			this.SetItemOwnerToRemove(item);

			this.OnRemoveItem(item);
		}
		public TItem this[int index]
		{
			get
			{
				return this.list[index];
			}
			set
			{
				// Order of work: the old item loses its owner, the new item leaves its previous
				// owner, then the slot is replaced, and RemoveItem fires before AddItem. A value
				// this owner already holds makes the setter return unchanged.
				TItem old_item = this.list[index];
				if (value == old_item)
				{
					return;
				}
				if (!this.CheckItemOwnerToAdd(value))
				{
					return;
				}

				this.SetItemOwnerToRemove(old_item);
				this.SetItemOwnerToAdd(value);
				this.list[index] = value;

				this.OnRemoveItem(old_item);
				this.OnAddItem(value, index);
			}
		}
		#endregion

		#region ICollection<TItem> Members
		public void Add(TItem item)
		{
			if (this.CheckItemOwnerToAdd(item))
			{
				this.SetItemOwnerToAdd(item);
				this.list.Add(item);
				this.OnAddItem(item, this.list.Count - 1);
			}
		}
		/// <summary>
		/// Each item loses its owner and raises RemoveItem while still in the list. The list is
		/// emptied only after the loop, so handlers still see the full Count.
		/// </summary>
		public void Clear()
		{
			foreach (TItem item in this.list)
			{
				this.SetItemOwnerToRemove(item);
				this.OnRemoveItem(item);
			}
			this.list.Clear();
		}
		public bool Contains(TItem item)
		{
			return this.list.Contains(item);
		}
		public void CopyTo(TItem[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}
		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Ownership is cleared and RemoveItem raised only when the item was actually found;
		/// otherwise false returns with no events.
		/// </summary>
		public bool Remove(TItem item)
		{
			bool result = this.list.Remove(item);
			if (!result)
			{
				return result;
			}

			this.SetItemOwnerToRemove(item);

			this.OnRemoveItem(item);

			return result;
		}

		#endregion

		#region IEnumerable<TItem> Members

		public IEnumerator<TItem> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion


		#endregion

		#region List<TItem> - implementation

		#region AsReadOnly
		/// <summary>
		/// A live read-only view of the inner list, so later changes to the collection show through
		/// it.
		/// </summary>
		public ReadOnlyCollection<TItem> AsReadOnly()
		{
			return this.list.AsReadOnly();
		}
		#endregion

		#region BinarySearch
		/// <summary>
		/// Meaningful only when the list is sorted by the same default comparer.
		/// </summary>
		public int BinarySearch(TItem item)
		{
			return this.list.BinarySearch(item);
		}
		public int BinarySearch(TItem item, IComparer<TItem> comparer)
		{
			return this.list.BinarySearch(item, comparer);
		}
		#endregion

		#region Capacity
		/// <summary>
		/// Passed through to the inner list; setting a value below Count throws from List.
		/// </summary>
		public int Capacity
		{
			get
			{
				return this.list.Capacity;
			}
			set
			{
				this.list.Capacity = value;
			}
		}
		#endregion

		#region ConvertAll
		public List<TOutput> ConvertAll<TOutput>(Converter<TItem, TOutput> converter)
		{
			return this.list.ConvertAll<TOutput>(converter);
		}
		#endregion

		#region Find
		public TItem Find(Predicate<TItem> match)
		{
			return this.list.Find(match);
		}
		public List<TItem> FindAll(Predicate<TItem> match)
		{
			return this.list.FindAll(match);
		}
		public int FindIndex(Predicate<TItem> match)
		{
			return this.list.FindIndex(match);
		}
		public int FindIndex(int startIndex, Predicate<TItem> match)
		{
			return this.list.FindIndex(startIndex, match);
		}
		public int FindIndex(int startIndex, int count, Predicate<TItem> match)
		{
			return this.list.FindIndex(startIndex, count, match);
		}
		#endregion

		#region ForEach
		public void ForEach(Action<TItem> action)
		{
			this.list.ForEach(action);
		}
		#endregion

		#region GetRange
		public List<TItem> GetRange(int index, int count)
		{
			return this.list.GetRange(index, count);
		}
		#endregion

		#region Reverse
		public void Reverse()
		{
			this.list.Reverse();
		}
		public void Reverse(int index, int count)
		{
			this.list.Reverse(index, count);
		}
		#endregion

		#region Sort
		/// <summary>
		/// Sorting and reversing only reorder items; no ownership changes or events occur.
		/// </summary>
		public void Sort()
		{
			this.list.Sort();
		}
		public void Sort(Comparison<TItem> comparison)
		{
			this.list.Sort(comparison);
		}
		public void Sort(IComparer<TItem> comparer)
		{
			this.list.Sort(comparer);
		}
		public void Sort(int index, int count, IComparer<TItem> comparer)
		{
			this.list.Sort(index, count, comparer);
		}
		#endregion

		#endregion
	}
}
