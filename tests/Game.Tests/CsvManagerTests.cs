/*
 * Checks that lines written by the CSV component read back unchanged, and that splitting keeps
 * commas inside quotes while dropping the quotes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CsvManagerTests
{
	[Fact]
	public void WrittenLinesReadBackAndSplitWithQuotedCommas()
	{
		CSVManager csv = new GameObject("csv").AddComponent<CSVManager>();
		string path = Path.GetTempFileName();
		csv.WriteLines(path, new List<string> { "id,text", "greeting,\"Hello, world\",end" });

		List<string> lines = csv.ReadLines(path);

		Assert.Equal(2, lines.Count);
		Assert.Equal(new[] { "greeting", "Hello, world", "end" }, csv.SplitLine(lines[1]));
		// An unclosed quote is expected to still split at its comma.
		Assert.Equal(new[] { "a", "b" }, csv.SplitLine("\"a,b"));
		File.Delete(path);
	}
}
