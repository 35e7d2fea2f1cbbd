/*
 * Loads an XML feature document, either downloaded by a coroutine or passed in as text, and
 * answers XPath queries against it. If parsing fails, LoadFromText keeps the previously parsed
 * document but still stores the new raw text. GetAsBool caches each XPath's result, defaults
 * included, and that cache is kept across loads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// FeatureConfig.xmlのデータを保持する
/// </summary>
public static class FeatureConfig
{
	static XmlDocument doc = null;
	static string xmlData = string.Empty;
	static Dictionary<string, bool> boolValueCache = new Dictionary<string, bool>();

	/// <summary>
	/// Must be run as a coroutine. On a download error the current document is left as it is and
	/// the error is only logged.
	/// </summary>
	public static System.Collections.IEnumerator InitFromHttp(string url)
	{
			using (var www = new WWW(url)) {
				yield return www;

				if (string.IsNullOrEmpty (www.error)) {
					LoadFromText (www.text);
				} else {
					Debug.LogError("FeatureConfig load failed. error: " + www.error);
				}
			}
	}

	public static void LoadFromText(string xmlData)
	{
		if (xmlData == null) return;

		XmlDocument parsed = new XmlDocument();
		// A null resolver stops the parser from fetching external DTDs or entities while loading.
		parsed.XmlResolver = null;
		try {
			parsed.LoadXml (xmlData);
			doc = parsed;
		} catch (Exception e) {
			Debug.LogError("FeatureConfig xml parsing is failed.");
			Debug.LogError("Exception: {0}" + e.Message);
			Debug.LogError("======== XML ========");
			Debug.LogError(xmlData);
			Debug.LogError("==== end of XML =====");
		}
	
		FeatureConfig.xmlData = xmlData;
	}

	public static string GetXmlData()
	{
		return xmlData;
	}

	public static string GetValue(string xpath)
	{
		if (doc == null) return null;

		var node = doc.SelectSingleNode (xpath);
		if (node == null) return null;

		// XmlNode.Value is null for element nodes, so callers need an XPath that selects an
		// attribute or text node, for example one ending in /text().
		return node.Value;
	}

	public static bool GetAsBool(string xpath, bool defaultValue)
	{
		// Cache check
		bool cacheValue;
		if (boolValueCache.TryGetValue (xpath, out cacheValue)) {
			return cacheValue;
		}

		var value = GetValue (xpath);
		bool retValue;

		if (value == null) {
			retValue = defaultValue;
		} else {
			bool boolValue;
			if (bool.TryParse (value, out boolValue)) {
				retValue = boolValue;
			} else {
				retValue = defaultValue;
			}
		}

		// Defaults are cached too, so on a later call for the same xpath a different defaultValue
		// has no effect.
		boolValueCache[xpath] = retValue;   // Set cache
		return retValue;
	}
}
