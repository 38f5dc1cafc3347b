using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using System.Security.Cryptography;
using Debug = UnityEngine.Debug;

namespace Pelsatia{
	/// <summary>
	/// Tree of path segments under BaseDirectory. Each node's key is one segment name, and the
	/// root's key is the base directory string itself.
	/// </summary>
	public class FileTree : Tree<string, FileTree.PathNode>{
		private string m_baseDirectory;
		private char m_delimiter;
		public string BaseDirectory{
			get{
				return m_baseDirectory;
			}
		}
		public char Delimiter{
			get{
				return m_delimiter;
			}
		}
		public FileTree(string baseDir, char delimiter = '/') : base(){
			m_baseDirectory = baseDir;
			m_delimiter = delimiter;
			// The root is always visible and has no parent, so status propagation stops there.
			m_root = new PathNode(null, PathNode.NodeType.FOLDER, baseDir, baseDir, delimiter){IsVisible = true};
		}
		/// <summary>
		/// Inserts a node into the tree based on it's type.
		/// </summary>
		/// <returns><c>true</c>, if was inserted, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		/// <param name="type">Type.</param>
		public bool Insert(string key, PathNode.NodeType type, PathNode.NodeStatus status = PathNode.NodeStatus.DELETED){
			// The prefix check ignores case. With base "/data/" and key "/data/a/b.txt", the
			// remainder "a/b.txt" is split into "a" and "b.txt".
			if(!key.StartsWith(m_baseDirectory, StringComparison.OrdinalIgnoreCase)){
				Debug.Log("Base dir check failed: " + m_baseDirectory + " " + key);
				return false;
			}
			string workingKey = key.Substring(m_baseDirectory.Length);
			return Root.CreateFromPath(m_baseDirectory, workingKey, type, m_delimiter, status);
		}


		/// <summary>
		/// Compares each file here with the file at the same relative path in queryingTree by
		/// hashing both contents. Both nodes get the same status, and any status other than
		/// UNCHANGED marks their ancestors CHANGED through the Status setter.
		/// </summary>
		public string DiffAgainst(HashAlgorithm crypto, Tree<string, PathNode> queryingTree){
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			string diffLog= "\n \n Diff Log:";
			// The enumerator is a snapshot in post-order, with children before their folder and
			// the root left out.
			NodeEnumerator<PathNode> enumerator = GetEnumerator();
			while(enumerator.MoveNext()){
				PathNode current = (PathNode)enumerator.Current;
				// Folders have no content to hash, and ADDED files have no counterpart, so both
				// are skipped.
				if(!current.IsFolder && current.Status != PathNode.NodeStatus.ADDED){
					string fullPath = current.GetFullPath(PathNode.SearchMethod.FULL_DIRECTORY);
					// The lookup uses the path without the base directory, so it resolves against
					// the other tree's own base.
					PathNode targetNode = queryingTree.Find(current.GetFullPath(PathNode.SearchMethod.EXCLUDE_BASE_PATH));
					if(targetNode != null){
						string targetFullPath = targetNode.GetFullPath(PathNode.SearchMethod.FULL_DIRECTORY);
						if(File.Exists(targetFullPath) && File.Exists(fullPath)){
							if(IsChecksumEqual(crypto, targetFullPath, fullPath)){
								targetNode.Status = PathNode.NodeStatus.UNCHANGED;
								current.Status = PathNode.NodeStatus.UNCHANGED;
							}
							else{
								targetNode.Status = PathNode.NodeStatus.CHANGED;
								current.Status = PathNode.NodeStatus.CHANGED;
							}
						}
						else{
							if(!File.Exists(fullPath)){
								diffLog += string.Format("Source File was expected at:\n \t {0} \n but doesn't exist.\n \n", fullPath);
							}
							else if(!File.Exists(targetFullPath)){
								diffLog += string.Format("Target File was expected at:\n \t {0} \n but doesn't exist.\n \n", targetFullPath);
							}
							else{
								diffLog += "\n Fallthrough on: " + current.Key;
							}
							// A file missing on either side marks both nodes DELETED.
							targetNode.Status = PathNode.NodeStatus.DELETED;
							current.Status = PathNode.NodeStatus.DELETED;
						}
					}
					else{
						diffLog += string.Format("\n Node doesn't exist in source or target. {0}", current.GetFullPath( PathNode.SearchMethod.EXCLUDE_BASE_PATH ));
					}
				}
			}
			stopwatch.Stop();
			diffLog += string.Format("\n Diff Complete. Time Elapsed {0} milliseconds.", stopwatch.ElapsedMilliseconds);
			return diffLog;
		}

		private bool IsChecksumEqual(HashAlgorithm crypto, string fileA, string fileB){
			// Reads both files fully into memory. Both hex strings carry the same leading space,
			// so it has no effect on equality.
			return BytesToString(crypto.ComputeHash(File.ReadAllBytes(fileA))).CompareTo(BytesToString(crypto.ComputeHash(File.ReadAllBytes(fileB)))) == 0;

		}

		private string BytesToString(byte[] bytes){
			// Example: {0x0a, 0xff} becomes " 0aff".
			string output = " ";
			for(int i = 0; i < bytes.Length; i++){
				output += bytes[i].ToString("x2");
			}
			return output;
		}
		#region Custom Classes
		/// <summary>
		/// Path node. This is an override of the generic node class that acts as a data package.
		/// </summary>
		public class PathNode : Node{
			/// <summary>
			/// Node Types
			/// </summary>
			public enum NodeType{
				FOLDER,
				FILE
			}
			/// <summary>
			/// Search Methods.
			/// </summary>
			public enum SearchMethod{
				EXCLUDE_BASE_PATH,
				FULL_DIRECTORY
			}

			/// <summary>
			/// Node statuses.
			/// </summary>
			public enum NodeStatus{
				UNCHANGED,
				CHANGED,
				DELETED,
				ADDED
			}
			/// <summary>
			/// The m_is visible.
			/// Treat this as part of the data. It's only true/viewable if it's changed after syncing client and server.
			/// In essence, we only care about what's changed.
			/// </summary>
			private bool m_isVisible;
			/// <summary>
			/// The m_is folder.
			/// If true, this node is a folder. Otherwise it's a file.
			/// </summary>
			private bool m_isFolder;
			/// <summary>
			/// Name of the node.
			/// </summary>
			private string m_name;
			/// <summary>
			/// see NodeStatus. Enum field.
			/// </summary>
			private NodeStatus m_status;
			/// <summary>
			/// Path delimiter
			/// </summary>
			private char m_delimiter;
			/// <summary>
			/// Base Directory
			/// </summary>
			private string m_baseDir;

			#region Constructors
			// Second pass constructor (that only creates nodes that are required to be created.
			public PathNode(PathNode parent, NodeType type, string name, string baseDir, char delimiter, NodeStatus status = NodeStatus.DELETED) : base(parent){
				Init(type, name, status);
				m_delimiter = delimiter;
				m_baseDir = baseDir;
			}
			// First-level constructor. Creates it's children keys and values.
			public PathNode(NodeType type, string name, string[] keys, PathNode[] children, string baseDir, char delimiter, NodeStatus status = NodeStatus.DELETED) : base(keys, children){
				Init(type, name, status);
				m_delimiter = delimiter;
				m_baseDir = baseDir;
			}
			#endregion
			#region Read/Write Accessors
			/// <summary>
			/// Gets a value indicating whether this instance is visible.
			/// </summary>
			/// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
			public bool IsVisible{
				get{ return m_isVisible; }
				set{ m_isVisible = value; }
			}
			/// <summary>
			/// Gets a value indicating whether this instance is folder.
			/// </summary>
			/// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
			public bool IsFolder{
				get{ return m_isFolder; }
			}
			/// <summary>
			/// Gets or sets the status. Updates the Parent node's status 
			/// </summary>
			/// <value>The status.</value>
			public NodeStatus Status{
				get{ return m_status; } 
				set{
					// Only non-UNCHANGED values propagate. The node becomes visible and the parent
					// is set to CHANGED, which recurses up to the root. Setting UNCHANGED never
					// clears a parent's status or a node's visibility.
					if(Parent != null && value != NodeStatus.UNCHANGED){
						IsVisible = true;
						Parent.Status = NodeStatus.CHANGED;
					}
					m_status = value;
				}
			}
			#endregion
			#region public functions
			/// <summary>
			/// Init the specified type and name.
			/// </summary>
			/// <param name="type">Type.</param>
			/// <param name="name">Name.</param>
			private void Init(NodeType type, string name, NodeStatus status){
				m_isFolder = type == NodeType.FOLDER;
				// Assigns the field directly, so constructing a node never triggers parent
				// propagation.
				m_status = status;
				m_name = name;
				m_isVisible = false;
			}
			/// <summary>
			/// Compare the specified node B.
			/// This is our sorting code.
			/// </summary>
			/// <param name="nodeB">Node b.</param>
			public override int Compare (PathNode nodeB){
				// We want to put the node with values at the end.
				if(!m_isFolder && !nodeB.IsFolder){
					// Returns 0 only when both nodes are files. Any pair involving a folder gives
					// -1.
					return 0;
				}
				return -1;
			}
			/// <summary>
			/// Determines whether this instance exists the specified path.
			/// </summary>
			/// <returns><c>true</c> if this instance exists the specified path; otherwise, <c>false</c>.</returns>
			/// <param name="path">Relative Path</param>
			public bool Exists(string path){
				return Find(path) != null;
			}
			/// <summary>
			/// Gets the full path depending on the specified method enum type.
			/// </summary>
			/// <returns>The full path.</returns>
			public string GetFullPath(SearchMethod method){

				List<string> result = new List<string>(); 
				for(PathNode p = this; p != null; p = p.Parent){
					result.Add(p.Key); // Add till top of tree
				}
				// result ends with the root's key, the base directory, which the loop below skips
				// by starting at Count - 2. With base "/data/" and the chain "a", "b.txt",
				// FULL_DIRECTORY gives "/data/a/b.txt" and EXCLUDE_BASE_PATH gives "/a/b.txt". For
				// the root itself the results are the base and an empty string.
				string output = string.Empty;
				if(method == SearchMethod.FULL_DIRECTORY){
					output = m_baseDir;
				}
				// From the top down
				for(int i = result.Count - 2; i >= 0; i--){
					// The first segment is appended to the base with no delimiter, so the base is
					// expected to end with one.
					if(i == result.Count - 2 && method == SearchMethod.FULL_DIRECTORY){
						output += result[i];
					}
					else{
						output = output + m_delimiter + result[i];
					}
				}
				return output;
			}
			/// <summary>
			/// Tries to add the specified key and node.
			/// </summary>
			/// <param name="key">Key.</param>
			/// <param name="node">Node.</param>
			public override bool TryAdd(string key, PathNode node){
				// Files are leaves, and only folders accept children.
				if(!IsFolder){
					Debug.Log("Can't add to a file..." + key);
					return false;
				}
				return base.TryAdd (key, node);
			}

			public override PathNode Find (string path)
			{
				// Accepts paths with or without the base prefix. A relative "/a/b.txt" is prefixed
				// here and stripped again below. Segment lookup uses the children dictionary's
				// comparer, not this case-insensitive check.
				if(!path.StartsWith(m_baseDir, StringComparison.OrdinalIgnoreCase)){
					path = m_baseDir + path;
				}
				string workingKey = path.Substring(m_baseDir.Length);
				char[] c = new char[]{ m_delimiter };
				string[] layers = workingKey.Split( c, StringSplitOptions.RemoveEmptyEntries );
				// An empty or delimiter-only path returns null, never this node itself.
				if(layers.Length < 1){ 
					return null;
				}
				PathNode node = this;
				for(int i = 0; i < layers.Length; i++){
					if(node.LayerContains( layers[i] )){
						node = node[layers[i]];
						if( i == layers.Length - 1 ){
							return node;
						}
					}
					else{
						return null;
					}
				}
				return null;
			}
			/// <summary>
			/// The key for this node
			/// </summary>
			/// <value>The key.</value>
			public override string Key{
				get{
					return m_name;
				}
			}
			/// <summary>
			/// Creates a node structure from a path. 
			/// </summary>
			/// <returns>Success</returns>
			/// <param name="path">Relative Directory</param>
			/// <param name="type">Node Type.</param>
			/// <param name="delimiter">Delimiter character.</param>
			public bool CreateFromPath(string baseDir, string path, NodeType type, char delimiter, NodeStatus status = NodeStatus.DELETED){
				char[] c = new char[]{ delimiter };
				string[] layers = path.Split( c, StringSplitOptions.RemoveEmptyEntries );
				if(layers.Length < 1){ 
					Debug.Log("Invalid directory. " + path + " Delim: " + delimiter);
					return false;
				}
				PathNode cur = this;
				string curDirPath = baseDir;
				// A file insert always counts as created. A folder insert counts only when a new
				// segment was made.
				bool created = type == NodeType.FILE;
				// For a FILE, the last segment is left for the file node. For a FOLDER, every
				// segment becomes a folder.
				for(int i = 0; i < layers.Length - (type == NodeType.FILE ? 1 : 0); i++){ // If it's last then make it a file
					if(cur.LayerContains( layers[i] )){
						// If an existing segment is a file, the next TryAdd on it fails and the
						// whole insert returns false.
						cur = cur[layers[i]];
					}
					else{	
						// Iterate down into the rest of the items
						PathNode dirNode = new PathNode(cur, NodeType.FOLDER, layers[i], baseDir, delimiter, status);
						if(cur.TryAdd(layers[i], dirNode)){
							created = true;
							cur = cur[layers[i]];
							curDirPath += cur.Key + "/";
						}
						else{
							Debug.Log("Something really strange happened.");
							return false;
						}
					}
				}
				if(type == NodeType.FILE){
					// Temporary Bug Fix to prevent the .DS_Store issue. This must be checked on the client so we avoid this as well.
					if(layers[layers.Length - 1].StartsWith(".", StringComparison.OrdinalIgnoreCase)){
						return false;
					}
					PathNode fileNode = new PathNode(cur, NodeType.FILE, layers[layers.Length - 1], baseDir, delimiter, status);
					if(cur.TryAdd(layers[layers.Length - 1], fileNode)){
						// DELETED and UNCHANGED leave the parent folder UNCHANGED. ADDED or
						// CHANGED set it to CHANGED, which propagates upward.
						cur.Status = (status == NodeStatus.DELETED || status == NodeStatus.UNCHANGED ? NodeStatus.UNCHANGED : NodeStatus.CHANGED);
					}
					else{
						return false;
					}
				}
				if(created){
					// This increments the node CreateFromPath was called on, separately from the
					// increment TryAdd makes on the direct parent.
					m_count++;
				}
				return true;
			}
			#endregion
		}
		#endregion
	}
}
