using System;
namespace Pelsatia{
	public abstract partial class Tree<K, T>{
		public abstract partial class Node{
			/// <summary>
			/// Traverses the nodes below, depth first as GetNodesBelow orders them, and calls onNodeTraversed on each.
			/// </summary>
			/// <param name="onNodeTraversed">Called for each node.</param>
			/// <param name="currentNode">The node to start below.</param>
			public void TraverseNodesBelow(Action<T> onNodeTraversed, T currentNode){
				foreach(T node in currentNode.m_children.Values){
					if(node.m_children.Count > 0){
						TraverseNodesBelow(onNodeTraversed, node);
					}
					onNodeTraversed(node);
				}
			}
		}
	}
}
