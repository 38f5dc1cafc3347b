/*
 * Writes two small folders of real files under a temp directory, loads each into a FileTree by
 * inserting every file path, and diffs the trees with SHA-256 checksums. The assertions then read
 * the status the diff left on each node of both trees, and the log it returned. A second test
 * builds nodes by hand to check insertion under the root and the child count of a folder node.
 */
using System.IO;
using System.Security.Cryptography;
using Pelsatia;
using Xunit;

// Pelsatia.FileTree: two folders of real files diffed by their checksums.
public class FileTreeTests
{
	[Fact]
	public void DiffMarksChangedAndUnchangedFilesAndLogsAMissingOne()
	{
		string root = Directory.CreateTempSubdirectory("filetree").FullName;
		// The trailing slash lets a + name form a full file path; each tree is built on the same
		// string, and the Find calls below use slash-led paths relative to it.
		string a = Path.Combine(root, "a") + "/";
		string b = Path.Combine(root, "b") + "/";
		Directory.CreateDirectory(a + "sub");
		Directory.CreateDirectory(b + "sub");
		File.WriteAllText(a + "sub/same.txt", "couch");
		File.WriteAllText(b + "sub/same.txt", "couch");
		File.WriteAllText(a + "edited.txt", "big red");
		File.WriteAllText(b + "edited.txt", "dirty pig");
		// only.txt is never inserted into target, so the log is expected to name it while the
		// unchanged file stays out of the log.
		File.WriteAllText(a + "only.txt", "fan");

		FileTree source = new FileTree(a);
		FileTree target = new FileTree(b);
		foreach (string name in new[] { "sub/same.txt", "edited.txt", "only.txt" })
		{
			source.Insert(a + name, FileTree.PathNode.NodeType.FILE);
		}
		target.Insert(b + "sub/same.txt", FileTree.PathNode.NodeType.FILE);
		target.Insert(b + "edited.txt", FileTree.PathNode.NodeType.FILE);

		// The diff sets a status on nodes of both trees, which the assertions below check on each
		// side.
		string log = source.DiffAgainst(SHA256.Create(), target);

		Assert.Equal(FileTree.PathNode.NodeStatus.UNCHANGED, source.Find("/sub/same.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.UNCHANGED, target.Find("/sub/same.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.CHANGED, source.Find("/edited.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.CHANGED, target.Find("/edited.txt").Status);
		Assert.Contains("/only.txt", log);
		Assert.DoesNotContain("same.txt", log);
	}

	[Fact]
	public void InsertWithoutAParentGoesUnderTheRootAndANodeBuiltWithChildrenCountsThem()
	{
		FileTree tree = new FileTree("base/");
		// The name has no folder part, so TryInsert has no parent to create, and Find must return
		// this very instance.
		FileTree.PathNode file = new FileTree.PathNode(tree.Root, FileTree.PathNode.NodeType.FILE, "couch.txt", "base/", '/');
		Assert.True(tree.TryInsert("couch.txt", file));
		Assert.Same(file, tree.Find("/couch.txt"));

		FileTree.PathNode[] children = { new FileTree.PathNode(null, FileTree.PathNode.NodeType.FILE, "a", "base/", '/'), new FileTree.PathNode(null, FileTree.PathNode.NodeType.FILE, "b", "base/", '/') };
		// Names and children are passed as parallel arrays, so Count is 2 and removing "a" by name
		// leaves 1.
		FileTree.PathNode folder = new FileTree.PathNode(FileTree.PathNode.NodeType.FOLDER, "sofas", new[] { "a", "b" }, children, "base/", '/');
		Assert.Equal(2, folder.Count);
		Assert.True(folder.TryRemove("a"));
		Assert.Equal(1, folder.Count);
	}
}
