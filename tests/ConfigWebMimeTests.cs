/*
 * Each test runs the ConfigWebMime program through its entry point against an empty temporary
 * metabase, then checks the captured console text and the MimeMap file. The constructor points
 * IIS_METABASE at a fresh folder and Dispose deletes it, so no test sees another's entries.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ConfigWebMime.Tests
{
	// Runs the program through its own entry point against a fresh stand-in metabase; the tests
	// share Console and IIS_METABASE, so they stay in this one class.
	public class ConfigWebMimeTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own folder, absent until
		/// something is written.
		/// </summary>
		private readonly string Metabase = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		private string MimeMapFile => Path.Combine(Metabase, "localhost", "W3SVC", "1", "Root", "MimeMap");

		public ConfigWebMimeTests()
		{
			Environment.SetEnvironmentVariable("IIS_METABASE", Metabase);
		}

		public void Dispose()
		{
			if (Directory.Exists(Metabase))
			{
				Directory.Delete(Metabase, true);
			}
		}

		private string Run(params string[] args)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				// The args array is wrapped so it reaches the entry point as its one string[]
				// parameter.
				Assembly.Load("ConfigWebMime").EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				// Restored in finally so a throwing run does not leave later tests writing into
				// this StringWriter.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		[Fact]
		public void AddKeepsEachExtension()
		{
			Run("ADD", ".proto", "application/x-protobuf");
			Run("ADD", ".md", "text/markdown");
			Assert.Equal(new[] { ".proto,application/x-protobuf", ".md,text/markdown" }, File.ReadAllLines(MimeMapFile));
		}

		[Fact]
		public void AddReplacesTheTypeOfAnExtensionAlreadyThere()
		{
			Run("ADD", ".md", "text/markdown");
			Run("ADD", ".proto", "application/x-protobuf");
			string output = Run("ADD", ".md", "text/x-markdown");
			Assert.Contains("Found an entry for .md; removing it", output);
			// The new .md line comes after .proto because the old entry is removed and the new one
			// appended.
			Assert.Equal(new[] { ".proto,application/x-protobuf", ".md,text/x-markdown" }, File.ReadAllLines(MimeMapFile));
		}

		[Fact]
		public void RemoveDropsTheMatchingPair()
		{
			Run("ADD", ".proto", "application/x-protobuf");
			Run("ADD", ".md", "text/markdown");
			Run("REMOVE", ".md", "text/markdown");
			Assert.Equal(new[] { ".proto,application/x-protobuf" }, File.ReadAllLines(MimeMapFile));
		}

		[Fact]
		public void RemoveOfAPairWithAnotherTypeChangesNothing()
		{
			Run("ADD", ".md", "text/markdown");
			Assert.Contains("Extension does not exist", Run("REMOVE", ".md", "text/x-markdown"));
			Assert.Equal(new[] { ".md,text/markdown" }, File.ReadAllLines(MimeMapFile));
		}

		[Fact]
		public void WrongVerbOrArgumentCountShowsTheBanner()
		{
			foreach (string[] args in new[] { new string[0], new[] { "add", ".md", "text/markdown" }, new[] { "REMOVE", ".md" } })
			{
				Assert.StartsWith("ConfigWebMime.exe ADD <extension> <content_type>", Run(args));
			}
			Assert.False(Directory.Exists(Metabase));
		}
	}
}
