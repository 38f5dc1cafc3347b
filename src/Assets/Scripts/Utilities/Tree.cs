using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Pelsatia{
	/// <summary>
	/// Tree. Interface for all tree types.
	/// </summary>
	public abstract partial class Tree<K, T> : IEnumerable where K : IComparable where T : Tree<K, T>.Node, IEnumerable{
		/// <summary>
		/// The m_root node.
		/// </summary>
		protected T m_root;
		/// <summary>
		/// Gets or sets the root node.
		/// </summary>
		/// <value>The root node.</value>
		public T Root {
			get{ return m_root; }
			private set{ m_root = value; }
		}
		/// <summary>
		/// Gets the number of nodes at the root level.
		/// </summary>
		/// <value>The count.</value>
		public int Count{
			// Counts only the root's direct children, not all nodes.
			get{ return m_root.Count; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Pelsatia.Tree"/> class.
		/// </summary>
		public Tree(){
			// Root stays null until a subclass or TryInsert sets it, and most members dereference
			// it.
			m_root = null;
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rootNode">Root node.</param>
		public Tree(T rootNode){
			m_root = rootNode;
		}
		/// <summary>
		/// Required method of the interface.
		/// </summary>
		/// <returns>The enumerator.</returns>
		IEnumerator System.Collections.IEnumerable.GetEnumerator(){
			return GetEnumerator();
		}
		/// <summary>
		/// Returns this object wrapped in a node enumerator so we can utilize node child enumeration.
		/// The most important distinction to this class is that the prefed enumeration method is 
		/// still a depth first enumeration. 
		/// </summary>
		/// <returns>The enumerator.</returns>
		public NodeEnumerator<T> GetEnumerator(){
			// Snapshot list in post-order, with children before their parent, siblings in key
			// order and the root excluded. Later changes to the tree are not reflected in it.
			List<T> output = new List<T>();
			m_root.GetNodesBelow(ref output, m_root);
			return new NodeEnumerator<T>(output);
		}
		/// <summary>
		/// Gets the node.
		/// </summary>
		/// <returns>The node.</returns>
		/// <param name="key">Key.</param>
		public virtual T GetNode(K key){
			return m_root.Find(key);
		}
		/// <summary>
		/// Manually Insert into the tree.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="parent">Parent.</param>
		public virtual bool TryInsert(K key, T value, K parent = default(K)){
			// The first insert becomes the root, and its key is ignored.
			if(m_root == null){ // We've got our root, or we need it.
				m_root = value; // It is the root.
				return true;
			}
			// With no parent given, or a parent that is not found, the node is added directly
			// under the root.
			T parentNode = parent == null ? null : m_root.Find(parent);
			if(parentNode != null){
				if(parentNode.TryAdd(key, value)){
					return true;
				}
				else{
					return false;
				}
			}
			else{
				if(m_root.TryAdd(key, value)){
					return true;
				}
				else{
					return false;
				}
			}
		}
		/// <summary>
		/// Find the specified key.
		/// </summary>
		/// <param name="key">Key.</param>
		public T Find(K key){
			// Dispatches to T's Find, so a subclass override decides how the key is matched.
			return m_root.Find(key);
		}
		/// <summary>
		/// Traverses all nodes and calls "onNodeTraversal" Hehehe.
		/// </summary>
		public void TraverseAndExecute(Action<T> onNodeTraversed){
			m_root.TraverseNodesBelow(onNodeTraversed, m_root);
		}
		/// <summary>
		/// Copies theee subtree's key value pairs into a flat array.
		/// </summary>
		/// <param name="dest">Destination.</param>
		/// <param name="offset">Offset.</param>
		public void CopyTo(ref T[] dest, int offset = 0){
		}
		#region Abstract classes
		/// <summary>
		/// Node. Inherits IEnumerable for our node enumerator.
		/// Nodes represent a tuple with key and value along with meta data such as count and it's parent nodes.
		/// </summary>
		public abstract partial class Node : IEnumerable{
			/// <summary>
			/// The m_count.
			/// </summary>
			protected int m_count;
			/// <summary>
			/// Gets or sets the parent.
			/// </summary>
			/// <value>The parent.</value>
			public T Parent {
				get{ return m_parent; }
				private set{ m_parent = value; }
			}
			/// <summary>
			/// The m_parent.
			/// </summary>
			protected T m_parent;
			/// <summary>
			/// The m_children.
			/// </summary>
			protected SortedDictionary<K, T> m_children;
			/// <summary>
			/// Gets or sets the children.
			/// </summary>
			/// <value>The children.</value>
			public SortedDictionary<K, T>.ValueCollection Children {
				get{ return m_children.Values; }
			}
			/// <summary>
			/// Gets the count.
			/// </summary>
			/// <value>The count.</value>
			public int Count{
				get{ return m_count; }
			}
			/// <summary>
			/// Node constructor.
			/// </summary>
			/// <param name="parent">Parent.</param>
			public Node(T parent){
				// Children are kept in a SortedDictionary, so enumeration follows key order.
				m_children = new SortedDictionary<K, T>();
				m_parent = parent;
			}
			/// <summary>
			/// Manual Initialization constructor, used to add many nodes at a time.
			/// </summary>
			/// <param name="keys">Keys.</param>
			/// <param name="nodes">Nodes.</param>
			public Node(K[] keys, T[] nodes){
				// Duplicate keys keep the first node, and a differing duplicate only logs a
				// warning. Nodes built this way get no parent.
				if(keys.Length == nodes.Length){
					m_children = new SortedDictionary<K, T>();
					for(int i = 0; i < keys.Length; i++){
						if(!m_children.ContainsKey(keys[i])){
							m_children.Add(keys[i], nodes[i]);
							m_count++;
						}
						else if(m_children[keys[i]].Compare(nodes[i]) != 0){
							Debug.LogWarning("You're attempting to change an existing node. Are you sure you really want to do this?");
						}
					}
				}
				else{
					Debug.LogWarning("Attempting to Manually insert Keys and Values that are misaligned into the tree. Check your arrays.");
				}
			}
			/// <summary>
			/// Layers the contains.
			/// </summary>
			/// <returns><c>true</c>, if contains was layered, <c>false</c> otherwise.</returns>
			/// <param name="key">Key.</param>
			public bool LayerContains(K key){
				return m_children.ContainsKey(key);
			}
			/// <summary>
			/// Gets the nodes below. Defines how it's enumerated. Depth first.
			/// </summary>
			/// <returns>The nodes below.</returns>
			/// <param name="nodes">Nodes.</param>
			public void GetNodesBelow(ref List<T> nodes, T currentNode){
				// Recursing before adding gives post-order. currentNode itself is never added.
				foreach(T node in currentNode.m_children.Values){
					if(node.m_children.Count > 0){
						GetNodesBelow(ref nodes, node);
					}
					nodes.Add(node);
				}
			}
			/// <summary>
			/// Tries the add.
			/// </summary>
			/// <returns><c>true</c>, if add was tryed, <c>false</c> otherwise.</returns>
			/// <param name="key">Key.</param>
			/// <param name="node">Node.</param>
			public virtual bool TryAdd(K key, T node){
				if(!m_children.ContainsKey(key)){
					m_children.Add(key, node);
					// m_count tracks successful adds minus removes at this level.
					m_count++;
					return true;
				}
				return false;
			}
			/// <summary>
			/// Tries the remove.
			/// </summary>
			/// <returns><c>true</c>, if remove was successful, <c>false</c> if it didn't exist.</returns>
			/// <param name="key">The child key to delete.</param>
			public bool TryRemove(K key){
				if(m_children.ContainsKey(key)){
					m_children.Remove(key);
					m_count--;
					return true;
				}
				return false;
			}
			/// <summary>
			/// Find the specified key.
			/// Depth first
			/// </summary>
			/// <param name="key">Key.</param>
			public virtual T Find(K key){
				// Pre-order search: this node's own key is tested before its children. When a key
				// appears at several depths, the first match in key order wins.
				if(key.CompareTo(Key) == 0){
					return this as T; // Match!
				}
				foreach(T node in m_children.Values){
					T result = node.Find(key);
					if(result != null){
						return result;
					}
				}
				return null;
			}
			/// <summary>
			/// Gets the <see cref="Pelsatia.Tree`2.Node"/> with the specified key.
			/// </summary>
			/// <param name="key">Key.</param>
			public T this[K key]{
				get{
					// Throws KeyNotFoundException for an absent key, so callers check
					// LayerContains first.
					return m_children[key];
				}
			}
			/// <summary>
			/// Compare the specified nodeB.
			/// </summary>
			/// <returns>The compare.</returns>
			/// <param name="nodeB">Node b.</param>
			public abstract int Compare(T nodeB);
			/// <summary>
			/// Gets the key for this node
			/// </summary>
			/// <value>The key.</value>
			public abstract K Key{
				get;
			}
			/// <summary>
			/// Required for Enumeration
			/// </summary>
			/// <returns>The enumerator.</returns>
			IEnumerator IEnumerable.GetEnumerator(){ 
				return GetEnumerator(); 
			}
			/// <summary>
			/// Returns an eumerator for this subtree.
			/// </summary>
			/// <returns>The enumerator.</returns>
			public NodeEnumerator<T> GetEnumerator(){
				List<T> output = new List<T>();
				// Same post-order as the tree enumerator, with this node excluded.
				this.GetNodesBelow(ref output, (this as T));
				return new NodeEnumerator<T>(output);
			}
		}
		#endregion
	}
}
