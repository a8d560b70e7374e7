/*
 * Serializable file reference whose path, extension and folder are written as XML attributes.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[Serializable]
public class FilePath : PropertyAttribute
{
    [XmlAttribute("path")]
    public string Filepath;

    [XmlAttribute("extension")]
    public string Extension;

    [XmlAttribute("folder")]
    public string Folder;

    public FilePath() { }
    public FilePath(string extension, string folder)
		{Extension = extension; Folder = folder;}

	/// <summary>
	/// Example: Folder "Cards" and Filepath "Data/Foo.xml" give "Cards/Foo".
	/// </summary>
	public string GetResourceFilename()
	{ return Folder + "/" + Path.GetFileNameWithoutExtension(Filepath); }
}
