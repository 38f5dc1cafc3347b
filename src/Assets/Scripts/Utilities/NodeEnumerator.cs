using System;
using System.Collections;
using System.Collections.Generic;
namespace Pelsatia{
	/// <summary>
	/// Node enumerator. Steps through the nodes a tree hands it, in the order given.
	/// </summary>
	public class NodeEnumerator<T> : IEnumerator{
		private List<T> m_nodes;
		private int m_index;
		public NodeEnumerator(List<T> nodes){
			m_nodes = nodes;
			m_index = -1;
		}
		public object Current{
			get{ return m_nodes[m_index]; }
		}
		public bool MoveNext(){
			m_index++;
			return m_index < m_nodes.Count;
		}
		public void Reset(){
			m_index = -1;
		}
	}
}
