/*
 * Checks that the licence parser, the licence info dialog and the registration dialog refuse
 * hand-made licences, with the Documents folder pointed at a temporary one so no real licence file
 * is read or touched. A collection fixture sets XDG_DOCUMENTS_DIR once for every test in the
 * "License" collection, and each test's constructor deletes the first licence path so the test
 * starts without a file. Licence text is built by Armour, and the tests compare the exact
 * exception messages or view-model text that come back.
 */
using System.Text;
using ExpressConverter.Common;
using ExpressConverter.ViewModels.Dialogs.License;
using Newtonsoft.Json;
using Prism.Services.Dialogs;
using Xunit;

namespace ExpressConverter.Tests;

/// <summary>
/// Points the process's Documents folder at a temporary one: .NET on Linux reads
/// XDG_DOCUMENTS_DIR first (then $HOME/Documents), on every call.
/// </summary>
public sealed class TempDocumentsFixture : IDisposable
{
	/// <summary>
	/// Captured before the constructor overwrites it so Dispose can put it back; when the variable
	/// was unset this is null, and setting null again removes it.
	/// </summary>
	private readonly string saved = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
	/// <summary>
	/// The property initialiser runs before the constructor body, so the folder exists before the
	/// variable points at it.
	/// </summary>
	public string Folder { get; } = Directory.CreateTempSubdirectory("ec-docs-").FullName;

	public TempDocumentsFixture()
	{
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Folder);
		// Stops the whole collection before any test can delete or write licence files in a real
		// Documents folder.
		if (FileSystemUtils.GetUserDocuments() != Folder)
			throw new InvalidOperationException("Documents folder was not redirected");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", saved);
		// Recursive delete also removes licence files and folders the tests left behind.
		Directory.Delete(Folder, true);
	}
}

/// <summary>
/// xUnit builds one TempDocumentsFixture for every class in this collection and runs the
/// collection's tests one after another, which the process-wide environment variable needs.
/// </summary>
[CollectionDefinition("License")]
public class LicenseCollection : ICollectionFixture<TempDocumentsFixture> { }

/// <summary>
/// Every licence here is forged: the expected result is always the parser's refusal.
/// </summary>
[Collection("License")]
public class LicenseTests
{
	private readonly string licensePath;

	public LicenseTests(TempDocumentsFixture docs)
	{
		// Only the first path is written by these tests; the assert proves it lies under the
		// temporary folder before anything is deleted.
		licensePath = LicenseParser.GetLicenseFilePaths()[0];
		Assert.StartsWith(docs.Folder, licensePath);
		// A test may leave a licence file in the shared folder, so each test starts by removing
		// it.
		File.Delete(licensePath);
	}

	/// <summary>
	/// Base64 of the UTF-8 body between the two markers, with no line breaks.
	/// </summary>
	private static string Armour(string body)
		=> "-----BEGIN LICENSE FILE-----" + Convert.ToBase64String(Encoding.UTF8.GetBytes(body)) + "-----END LICENSE FILE-----";

	/// <summary>
	/// A string argument picks the string overload; anything else is serialised first, e.g. new {
	/// uid = "u", type = 7 } gives {"uid":"u","type":7}.
	/// </summary>
	private static string Armour(object body) => Armour(JsonConvert.SerializeObject(body));

	/// <summary>
	/// Each row's body is meant to stop at a different check; the message must match exactly.
	/// </summary>
	[Theory]
	[InlineData("{\"type\":\"Offline\"}", "License doesn't have obligatory fields!")]
	[InlineData("{\"uid\":\"u\",\"type\":7}", "Unknown license type!")]
	[InlineData("{\"uid\":\"u\",\"type\":\"Offline\"}", "License doesn't have obligatory fields!")]
	[InlineData("{\"uid\":\"u\",\"type\":\"Offline\",\"data\":{\"sig\":\"\",\"enc\":\"AAAA.AAAA\"}}", "Incorrect encrypted text format!")]
	[InlineData("{\"uid\":\"u\",\"type\":\"Offline\",\"data\":{\"sig\":\"\",\"enc\":\"AAAA.AAAAAAAAAAAAAAAA.AAAAAAAAAAAAAAAAAAAAAA==\"}}", "Decryption error.")]
	public void ParserRefusesMalformedLicence(string body, string message)
	{
		// ThrowsAny also accepts types derived from LicenseParserException.
		var e = Assert.ThrowsAny<LicenseParserException>(() => new LicenseParser(Armour(body)));
		Assert.Equal(message, e.Message);
	}

	[Theory]
	[InlineData("-----BEGIN LICENSE FILE-----not base64!-----END LICENSE FILE-----", typeof(FormatException))]
	[InlineData("-----BEGIN LICENSE FILE-----bm90IGpzb24=-----END LICENSE FILE-----", typeof(JsonReaderException))]
	public void ParserRefusesBodyThatIsNotBase64Json(string text, Type refusal)
	{
		// IsType demands the exact exception type, and a null from Record.Exception (nothing
		// thrown) fails it.
		Assert.IsType(refusal, Record.Exception(() => new LicenseParser(text)));
	}

	/// <summary>
	/// A null row writes no file, so the refusal is the missing-file message.
	/// </summary>
	[Theory]
	[InlineData(null, "License file doesn't exist!")]
	[InlineData("{\"uid\":\"u\",\"type\":7}", "Unknown license type!")]
	public void StartupCheckKeepsRefusalAndAllowsNoPair(string fileBody, string refusal)
	{
		if (fileBody != null)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(licensePath));
			File.WriteAllText(licensePath, Armour(fileBody));
		}
		var info = new LicenseInfoDialogViewModel(null);

		// The check runs in two steps; only after UpdateWait is IsWaiting expected to be false.
		info.UpdateLicenseInfo();
		info.UpdateWait();

		Assert.False(info.IsWaiting);
		Assert.Null(info.License);
		Assert.Equal(refusal, info.LicenseText);
		// The same direction serves as both ends; the pair is refused and the message carries the
		// stored refusal after a fixed prefix.
		var direction = new Direction("A", "a", "a", "a", DirectionTypes.Database);
		Assert.False(info.IsDirectionPairAllowed(direction, direction, out var message));
		Assert.Equal("the licence check failed: " + refusal, message);
	}

	[Fact]
	public void LicenseDialogFollowsTheStartupCheckAndHandsItselfBack()
	{
		// startup plays the check made at application start; the dialog opened with it is expected
		// to wait until that check is done.
		var startup = new LicenseInfoDialogViewModel(null);
		var dialog = new LicenseInfoDialogViewModel(null);
		IDialogResult result = null;
		dialog.RequestClose += r => result = r;

		dialog.OnDialogOpened(new DialogParameters { { "LicenseInfoDialog", startup } });
		Assert.True(dialog.IsWaiting);
		startup.UpdateLicenseInfo();
		startup.UpdateWait();
		// After Close the dialog no longer waits and shows the startup check's text.
		dialog.CloseCmd.Execute();

		Assert.False(dialog.IsWaiting);
		Assert.Equal("License file doesn't exist!", dialog.LicenseText);
		// The result hands back the dialog itself under the same key it was opened with.
		Assert.Same(dialog, result.Parameters.GetValue<LicenseInfoDialogViewModel>("LicenseInfoDialog"));
	}

	[Fact]
	public void RegisterRefusesForgedLicenceAndWritesNothing()
	{
		var reg = new LicenseRegDialogViewModel();
		var closed = false;
		reg.RequestClose += r => closed = true;
		// The LicenseTask parameter puts the dialog in Register mode.
		reg.OnDialogOpened(new DialogParameters { { "LicenseTask", LicenseTasks.Register } });
		reg.LicenseText = Armour(new { uid = "u", type = 7 });

		// A refused licence keeps the dialog open, shows the parser's message, and no licence path
		// may hold a file afterwards.
		reg.OkCmd.Execute();

		Assert.False(closed);
		Assert.Equal("Unknown license type!", reg.Message);
		Assert.All(LicenseParser.GetLicenseFilePaths(), p => Assert.False(File.Exists(p)));
	}

	[Fact]
	public void UnregisterDeletesLicenceFileAndLicenseDialogChecksAgain()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(licensePath));
		File.WriteAllText(licensePath, Armour(new { uid = "u", type = 7 }));
		// RunRegDialog runs the registration dialog synchronously, so the unregister command
		// completes within Execute.
		var info = new LicenseInfoDialogViewModel(new RunRegDialog());
		info.UpdateLicenseInfo();
		Assert.Equal("Unknown license type!", info.LicenseText);

		// The missing-file text afterwards shows the info dialog checked the licence again after
		// the file was removed.
		info.UnregisterCmd.Execute();

		Assert.False(File.Exists(licensePath));
		Assert.Equal("License file doesn't exist!", info.LicenseText);
	}

	/// <summary>Runs the LicenseReg dialog's view model and presses OK.</summary>
	private sealed class RunRegDialog : IDialogService
	{
		/// <summary>
		/// Passes on whatever parameters the caller built, presses OK, and requires an OK result
		/// before handing it to the callback.
		/// </summary>
		public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
		{
			Assert.Equal("LicenseRegDialog", name);
			var reg = new LicenseRegDialogViewModel();
			IDialogResult result = null;
			reg.RequestClose += r => result = r;
			reg.OnDialogOpened(parameters);
			reg.OkCmd.Execute();
			Assert.Equal(ButtonResult.OK, result?.Result);
			callback(result);
		}
	}
}
