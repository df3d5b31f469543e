/*
 * Tests for the shared helpers: the hierarchy search, the backslash line breaks, the item table
 * copy, the certificate check, the failing web request, scenario paging, window glass alpha, drag
 * threshold and language setup. Most tests load a scene first so that the managers and objects
 * they read exist; the pure string tests need no scene.
 */
#pragma warning disable SYSLIB0014 // HttpRequest sets the obsolete ServicePointManager callback; the test reads it back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class HelperTests : GameTest
{
	[Fact]
	public void FindGrandChildSearchesTheWholeHierarchy ()
	{
		// FindGrandChild must reach ItemFrame through UI's nested children and return the same
		// object the engine-wide search finds.
		Run ("scene zousyositu");
		GameObject ui = Find ("UI");
		Assert.Same (Find ("ItemFrame"), ui.FindGrandChild ("ItemFrame"));
		Assert.Null (ui.FindGrandChild ("Nothing"));
	}

	[Fact]
	public void SetNewLineBreaksAtEachBackslash ()
	{
		// The C# literal holds one backslash, so "a\b" becomes two lines, and a line break is also
		// added after the last part.
		Assert.Equal ("a\nb\n", MyUtility.SetNewLine ("a\\b"));
	}

	[Fact]
	public void DeepCopyOfTheItemTableIsIndependent ()
	{
		Run ("scene zousyositu");
		Dictionary<string, MyItem> items = Manager<ItemManager> ().items;
		Dictionary<string, MyItem> copy = MyUtility.DeepCopy (items);
		// Renaming the copy's key item must leave the manager's table as it was, so the copy holds
		// new MyItem objects and not shared references.
		copy ["key"].name = "x";
		Assert.Equal (items.Keys, copy.Keys);
		Assert.Equal ("旧钥匙", items ["key"].name);
	}

	[Fact]
	public void CertificateCheckRefusesAnUnknownCertificate ()
	{
		// A fresh self-signed certificate with no policy errors is still refused, so the check
		// does more than trust SslPolicyErrors.None.
		using (ECDsa key = ECDsa.Create (ECCurve.NamedCurves.nistP256)) {
			CertificateRequest request = new CertificateRequest ("CN=localhost", key, HashAlgorithmName.SHA256);
			using (X509Certificate2 certificate = request.CreateSelfSigned (DateTimeOffset.Now, DateTimeOffset.Now.AddDays (1))) {
				Assert.False (MyUtility.ValidateServerCertificate (null, certificate, null, SslPolicyErrors.None));
			}
		}
	}

	[Fact]
	public void HttpRequestThatCannotConnectLogsAndGivesNull ()
	{
		// Port 1 on the loopback address is expected to refuse the connection: the call returns
		// null, logs, and leaves the process-wide validation callback set to
		// ValidateServerCertificate.
		Assert.Null (MyUtility.HttpRequest ("http://127.0.0.1:1/"));
		Assert.NotEmpty (EngineHost.TakeLog ());
		Assert.Equal (new RemoteCertificateValidationCallback (MyUtility.ValidateServerCertificate), ServicePointManager.ServerCertificateValidationCallback);
	}

	[Theory]
	[InlineData ("abcdefghijklmnopqrstuvwxyz0123", "abcdefghijklmnopqrstuvwxyz0123")]
	[InlineData ("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ01234567", "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ", "01234567")]
	[InlineData ("1\\2\\3\\4\\5", "1\n2\n3\n4\n", "5")]
	[InlineData ("「abcdefghijklmnopqrstuvwxy", "「abcdefghijkl　mnopqrstuvwx　y")]
	public void ScenarioCutsLinesOfThirteenIntoPagesOfFour (string text, params string[] pages)
	{
		// Lines hold thirteen characters and pages hold four lines. 52 letters fill 4 × 13, so
		// "01234567" goes to page two. Each backslash ends a line, so "5" is the fifth line and
		// starts a new page. After 「, the following lines begin with a full-width space that
		// counts toward their thirteen.
		Assert.Equal (pages, MessageUtil.GetScenario (text));
	}

	[Theory]
	[InlineData (0, 1f)]
	[InlineData (1, 0.5f)]
	public void WindowGlassAlphaFollowsTheDoorFlag (int doorUnlocked, float alpha)
	{
		Run ("scene TitleMenu");
		// The flag is set while TitleMenu is loaded, and the room reads it when it loads: 0 gives
		// alpha 1 and 1 gives 0.5.
		Manager<FlagManager> ().flags ["doorUnlocked"] = doorUnlocked;
		Run ("scene zousyositu");
		Assert.Equal (alpha, Find ("Window").GetComponent<MeshRenderer> ().sharedMaterials [0].color.a);
	}

	[Theory]
	[InlineData (326f, 64)]
	[InlineData (160f, 31)]
	public void DragThresholdIsHalfACentimetreOfScreen (float dpi, int pixels)
	{
		// Half a centimetre: 326 × 0.5 / 2.54 ≈ 64.2 gives 64, and 160 × 0.5 / 2.54 ≈ 31.5 gives
		// 31.
		Screen.dpi = dpi;
		Run ("scene TitleMenu");
		Assert.Equal (pixels, Find ("EventSystem").GetComponent<EventSystem> ().pixelDragThreshold);
	}

	[Fact]
	public void LanguageIsTheDevicesOnTheFirstInstance ()
	{
		Application.systemLanguage = SystemLanguage.English;
		Run ("scene TitleMenu", "scene Naming");
		Assert.Equal (SystemLanguage.English, Manager<LanguageManager> ().language);
		// Loading a second scene must not add a second LanguageManager.
		Assert.Single (EngineHost.Objects, o => o.GetComponent<LanguageManager> () != null);
	}
}
