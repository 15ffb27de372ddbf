/*
 * Maps asset paths to download locations and cache versions, using a table parsed from XML by
 * SetVersion. Relative paths are the shared key: AssetsMgr converts with GetRelativePath and
 * resolves with GetAbsolutePath and GetVersion. Before SetVersion is called, paths resolve to
 * local bases and every version is -1.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class VersionData
{
	public string name;
	public string md5;
	public uint size;
	public int version;

}
public class AssetsVersion
{
    private static AssetsVersion _Instance=null;
	private Dictionary<string,VersionData> dictVersion;
	
	public static AssetsVersion Instance
	{
		get{
			if(_Instance==null)
			{
				_Instance=new AssetsVersion();
			}
			return _Instance;
		}
	}

	private AssetsVersion()
	{
	}
	
	public string GetAbsolutePath(string path,bool isRelativePath=false)
	{
		string relativePath;
		if(isRelativePath)
		{
			relativePath=path;
		}
		else
		{
			relativePath=GetRelativePath(path);
		}
		
		// With a table loaded, only listed assets map to the HTTP base, and an unlisted path is
		// returned unchanged.
		if(dictVersion!=null)
		{
			if(dictVersion.ContainsKey(relativePath))
			{
				path=BuildPath.HttpPath+relativePath;
			}
		}
		else if(relativePath.IndexOf("data/")==0)
		{//从streamingasset中取
			path=BuildPath.LocalPath+relativePath;
		}
		else
		{//从persistnets中取
			path=BuildPath.PlatformPath+relativePath;
		}
		
		return path;
	}
	/// <summary>
	/// 取相对路径
	/// </summary>
	/// <returns>The relative path.</returns>
	/// <param name="path">Path.</param>
	public string GetRelativePath(string path)
	{
		path=path.Replace(BuildPath.HttpPath,string.Empty);
		path=path.Replace(BuildPath.LocalPath,string.Empty);
		path=path.Replace(BuildPath.Platform,string.Empty);
		// A leading slash left by the stripping is removed, so "/ui/a" becomes "ui/a".
		if(path.IndexOf("/")==0)
		{
			path=path.Substring(1);
		}
		return path;
	}

	public int GetVersion(string key,bool isRelativePath=false)
	{
		string relativePath;
		if(isRelativePath)
		{
			relativePath=key;
		}
		else
		{
			relativePath=GetRelativePath(key);
		}

		if(dictVersion!=null&&dictVersion.ContainsKey(relativePath))
		{
			return dictVersion[relativePath].version;
		}
		// -1 means no table or an unlisted asset.
		return -1;
	}

	public Dictionary<string,VersionData> SetVersion(string xmlStr)
	{
		// Replaces any earlier table. One element per asset under the root, with name, md5, size
		// and version attributes; the name is the relative path.
		dictVersion=new Dictionary<string, VersionData>();
		XmlDocument doc=new XmlDocument();
		doc.LoadXml(xmlStr);
		foreach(XmlNode node in doc.DocumentElement.ChildNodes)
		{
			XmlElement element=node as XmlElement;
			if(element==null)
			{
				continue;
			}
			VersionData data=new VersionData();
			data.name=element.GetAttribute("name");
			data.md5=element.GetAttribute("md5");
			// A missing or unparsable size or version becomes 0, and a repeated name keeps the
			// last element.
			uint.TryParse(element.GetAttribute("size"),out data.size);
			int.TryParse(element.GetAttribute("version"),out data.version);
			dictVersion[data.name]=data;
		}

		return dictVersion;
	}
}
