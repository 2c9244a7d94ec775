/*
 * Loads a table of localized strings from the "locale" XML resource at startup and serves lookups
 * by key from a persistent singleton. Awake picks a two-letter language code, then LoadXml fills
 * the table by reading, for each element entry, the child whose tag matches that code.
 * LocalizeString maps keys to that text and marks debug or missing keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class LocalizationManager : MonoBehaviour
{
	// PUBLIC METHODS
	public static LocalizationManager GetInstance()
	{
		return instance;
	}

	// STATIC FIELDS
	public static List<SystemLanguage> SUPPORTED_LANGUAGES = new List<SystemLanguage>()
	{
		SystemLanguage.English,
	}; 

	private static LocalizationManager instance = null;

	// PRIVATE FIELDS
	private Dictionary<string, string> m_arrTexts;
	private string m_strCurrentLanguage;

	// PRIVATE METHODS
	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			DestroyImmediate(this);
		}

		SystemLanguage systemLanguage = Application.systemLanguage;
		if(SUPPORTED_LANGUAGES.Contains(systemLanguage))
		{
			// With English the only supported language, this always yields "en", the same as the
			// fallback.
			m_strCurrentLanguage = systemLanguage.ToString().Substring(0, 2).ToLower();
		}
		else
		{
			m_strCurrentLanguage = "en";
		}

		m_arrTexts = new Dictionary<string, string>();
		LoadXml();
	}

	private void LoadXml()
	{
		TextAsset localeAsset = (TextAsset)Resources.Load("locale", typeof(TextAsset));
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(localeAsset.text);

		foreach(XmlNode rootNode in xmlDoc.DocumentElement.ChildNodes)
		{
			if(rootNode.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			string strKey = string.Empty;
			string strText = string.Empty;

			if(rootNode.Name == "element")
			{
				// An entry without a child for the current language keeps an empty text.
				strKey = rootNode.Attributes["id"].Value;
				foreach(XmlNode childNode in rootNode.ChildNodes)
				{
					if(childNode.Name == m_strCurrentLanguage)
					{
						strText = childNode.InnerText;
						// A literal backslash-n in the XML becomes a real line break.
						strText = strText.Replace("\\n", "\n");
					}
				}
			}

			// The first entry for a key wins; later duplicates are ignored.
			if(!m_arrTexts.ContainsKey(strKey))
			{
				m_arrTexts.Add(strKey, strText);
			}
		}
	}

	// PUBLIC METHODS
	public string LocalizeString(string original)
	{
		string modified = null;

		if(DebugManager.LocShowTags)
		{
			modified = "^" + original;
		}
		else if(m_arrTexts.ContainsKey(original))
		{
			modified = m_arrTexts[original];
		}
		else
		{
			// An empty key with no table entry is returned unchanged instead of being wrapped in
			// ?[ ].
			if(original == string.Empty)
			{
				return original;
			}

			modified = "?[" + original + "]";
		}

		return modified;
	}
}
