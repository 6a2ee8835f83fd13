/*
 * Reads and writes text files relative to a base folder, which is one level above the data path in
 * the editor and two levels above it in a build. Save writes a whole file at once; Create opens a
 * writer that Append and AppendLine extend until Close, so Create must come before them. Load
 * returns the file's lines joined by newlines, or whatever was read before an error, which is an
 * empty string if opening fails.
 */
using System;
using System.IO;
using UnityEngine;

public class TextFile : ScriptableObject {

	private StreamWriter sw;
	private string currentFileName;
	private string basePath;
	
	public TextFile() {
		basePath = Application.isEditor ? Application.dataPath + "/.." : Application.dataPath + "/../..";
	}
	
	public void ShowPath() {
		Console.WriteLine("Application Data Path is: " + basePath);
	}

	public void Save(string fileName, string fileContent) {
		sw = new StreamWriter(basePath + "/" + fileName);
		sw.Write(fileContent);
		sw.Close();
		
		Console.WriteLine("Saved " + basePath + "/" + fileName);
	}

	public StreamWriter Create(string fileName) {
		sw = new StreamWriter(basePath + "/" + fileName);
		
		Console.WriteLine("Created " + basePath + "/" + fileName);
		
		currentFileName = fileName;
		
		return sw;
	}

	public void Append(string content) {
		sw.Write(content);
	}

	public void AppendLine(string content) {
		sw.Write(content + "\n");
	}

	public void Close() {
		Console.WriteLine("Closed " + basePath + "/" + currentFileName);
		sw.Close();
	}

	public string Load (string fileName) {
		string fileContent = string.Empty;
		string ln = "-";
		try {
			StreamReader theReader = new StreamReader(basePath + "/" + fileName);
			ln = theReader.ReadLine();
			// A newline is added only between lines, so a file holding "a\nb\n" loads as "a\nb"
			// without the final newline.
			while (ln != null){
				fileContent += ln;
				ln = theReader.ReadLine();
				if (ln != null){
					fileContent += "\n";
				}
			}
			
			theReader.Close();
			Console.WriteLine("Loaded " + basePath + "/" + fileName);
		} catch (Exception) {
			Console.WriteLine("Error: " + basePath + "/" + fileName);
		}
		
		return fileContent;
	}
}
