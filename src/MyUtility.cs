/*
 * Static helpers: a depth-first search for a descendant by name, backslash-to-newline text
 * conversion, a deep copy by binary serialization, and a blocking HTTP GET. Before each request,
 * HttpRequest installs ValidateServerCertificate as the process-wide callback. That callback
 * accepts a server certificate only when its hash string equals the stored fingerprint.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public static class MyUtility
{
	private static string FINGER_PRINT = "9089DFE8CB292320B1CAF70744B6EFDD3027A1FD";

	/// <summary>
	/// Searches depth first: each child is compared by name, and if it does not match, its whole
	/// subtree is searched before the next sibling. The first match in that order wins, and null is
	/// returned when nothing matches.
	/// </summary>
	public static GameObject FindGrandChild(this GameObject go, string positionName){
		GameObject retObj = null;
		for (var i = 0; i < go.transform.childCount; i++) {
			if (go.transform.GetChild (i).gameObject.name == positionName) {
				retObj = go.transform.GetChild (i).gameObject;
				break;
			} else {
				retObj = FindGrandChild (go.transform.GetChild (i).gameObject, positionName);
				if (retObj != null)
					break;
			}
		}
		return retObj;
	}

	/// <summary>
	/// 「\」を改行コードに書き換え
	/// </summary>
	public static string SetNewLine(string text){
		// Every piece gets a trailing newline, so "A\B" becomes A, newline, B, newline, and text
		// without a backslash still ends with one newline.
		string[] sentences = text.Split(new[] { '\\'});

		string retText = string.Empty;

		for(var i=0;i< sentences.Length; i++){
			retText = retText + sentences[i] + "\n";
		}

		return retText;
	}

	public static T DeepCopy<T>(T obj)
	{
		var formatter = new BinaryFormatter();
		var stream = new MemoryStream();
		// The object graph is written to bytes and read back, so the result shares no references
		// with obj; types in it must be marked serializable or Serialize throws.
		formatter.Serialize(stream, obj);
		var bytes = Convert.ToBase64String(stream.ToArray());
		var memStream = new MemoryStream(Convert.FromBase64String(bytes));

		return (T)formatter.Deserialize(memStream);
	}

	public static string HttpRequest(string url)
	{
		try
		{
			ServicePointManager.ServerCertificateValidationCallback =
				new RemoteCertificateValidationCallback(ValidateServerCertificate);

			HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
			myReq.Timeout = 30000;

			HttpWebResponse myRes = (HttpWebResponse)myReq.GetResponse();
			Stream resStream = myRes.GetResponseStream();

			StreamReader streamReader = new StreamReader(resStream);
			string doc = streamReader.ReadToEnd();

			return doc;
		}
		catch(WebException ex)
		{
			// Logs the exception and then each inner exception in turn; the null return means
			// callers must check the result.
			for(Exception e = ex; e != null; e = e.InnerException)
				Debug.Log(e.ToString());
			return null;
		}
	}

	public static bool ValidateServerCertificate(
		object sender,
		X509Certificate certificate,
		X509Chain chain,
		SslPolicyErrors sslPolicyErrors)
	{
		if (certificate.GetCertHashString() == FINGER_PRINT)
			return true;

		// 接続を許可しない
		return false;
	}
}
