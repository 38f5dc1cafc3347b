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
		string a = Path.Combine(root, "a") + "/";
		string b = Path.Combine(root, "b") + "/";
		Directory.CreateDirectory(a + "sub");
		Directory.CreateDirectory(b + "sub");
		File.WriteAllText(a + "sub/same.txt", "couch");
		File.WriteAllText(b + "sub/same.txt", "couch");
		File.WriteAllText(a + "edited.txt", "big red");
		File.WriteAllText(b + "edited.txt", "dirty pig");
		File.WriteAllText(a + "only.txt", "fan");

		FileTree source = new FileTree(a);
		FileTree target = new FileTree(b);
		foreach (string name in new[] { "sub/same.txt", "edited.txt", "only.txt" })
		{
			source.Insert(a + name, FileTree.PathNode.NodeType.FILE);
		}
		target.Insert(b + "sub/same.txt", FileTree.PathNode.NodeType.FILE);
		target.Insert(b + "edited.txt", FileTree.PathNode.NodeType.FILE);

		string log = source.DiffAgainst(SHA256.Create(), target);

		Assert.Equal(FileTree.PathNode.NodeStatus.UNCHANGED, source.Find("/sub/same.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.UNCHANGED, target.Find("/sub/same.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.CHANGED, source.Find("/edited.txt").Status);
		Assert.Equal(FileTree.PathNode.NodeStatus.CHANGED, target.Find("/edited.txt").Status);
		Assert.Contains("/only.txt", log);
		Assert.DoesNotContain("same.txt", log);
	}
}
