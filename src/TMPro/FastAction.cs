/*
 * Ordered, duplicate-free handler lists for zero to three arguments. Each class keeps a linked
 * list for call order and a dictionary from delegate to node. This lets Add and Remove find
 * entries without scanning, and Call runs the handlers in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;


namespace TMPro
{
	public class FastAction
	{
		/// <summary>
		/// Holds the call order; the dictionary below points into it.
		/// </summary>
		private LinkedList<System.Action> delegates = new LinkedList<System.Action>();
		private Dictionary<System.Action, LinkedListNode<System.Action>> lookup = new Dictionary<System.Action, LinkedListNode<System.Action>>();

		public void Add(System.Action rhs)
		{
			// Equal delegates, with the same method and target, are added only once. A null
			// delegate throws, since Dictionary rejects null keys.
			if (lookup.ContainsKey(rhs)) return;

			// The node returned by AddLast is stored so Remove can unlink it directly.
			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action rhs)
		{
			LinkedListNode<System.Action> node;
			// Removing an unknown delegate does nothing.
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call()
		{
			var node = delegates.First;
			while (node != null)
			{
				// Next is read after the handler runs, so handlers appended during Call still run
				// in this pass.
				node.Value();
				node = node.Next;
			}
		}
	}


	/// <summary>
	/// Same scheme; Call passes its argument to every handler.
	/// </summary>
	public class FastAction<A>
	{
		private LinkedList<System.Action<A>> delegates = new LinkedList<System.Action<A>>();
		private Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>> lookup = new Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>>();

		public void Add(System.Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs)) return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A> rhs)
		{
			LinkedListNode<System.Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}


		public void Call(A a)
		{
			var node = delegates.First;
			while (node != null)
			{
				node.Value(a);
				node = node.Next;
			}
		}
	}

		/// <summary>
		/// The two-argument form of the same scheme.
		/// </summary>
		public class FastAction<A, B>
	{
		private LinkedList<System.Action<A, B>> delegates = new LinkedList<System.Action<A, B>>();
		private Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>> lookup = new Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>>();

		public void Add(System.Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs)) return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A, B> rhs)
		{
			LinkedListNode<System.Action<A, B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}


		public void Call(A a, B b)
		{
			var node = delegates.First;
			while (node != null)
			{
				node.Value(a, b);
				node = node.Next;
			}
		}
	}


	/// <summary>
	/// The three-argument form of the same scheme.
	/// </summary>
	public class FastAction<A, B, C>
	{
		private LinkedList<System.Action<A, B, C>> delegates = new LinkedList<System.Action<A, B, C>>();
		private Dictionary<System.Action<A, B, C>, LinkedListNode<System.Action<A, B, C>>> lookup = new Dictionary<System.Action<A, B, C>, LinkedListNode<System.Action<A, B, C>>>();

		public void Add(System.Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs)) return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A, B, C> rhs)
		{
			LinkedListNode<System.Action<A, B, C>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}


		public void Call(A a, B b, C c)
		{
			var node = delegates.First;
			while (node != null)
			{
				node.Value(a, b, c);
				node = node.Next;
			}
		}
	}

}
