/*
 * Scene singleton that stores lists of strings as lines in files, optionally encrypting each line
 * with an AesCrypt built from Password in Awake. Paths follow the same platform rules as
 * FileDataLibrary: persistentDataPath on Android and iOS, otherwise the folder holding dataPath,
 * with an optional subfolder that PathForDocumentsFiles creates. FileWriting and FileReading form
 * a pair and must get the same SECURITY_TYPE, since the file does not record which one was used.
 * FileDelete removes a file only after FilesForExists finds it.
 */
using UnityEngine;
using System.Collections.Generic;
using Security;
using System;
using System.IO;

public class FileIO : MonoBehaviour
{
	//セキュリティタイプ
	public enum SECURITY_TYPE
	{
		/// <summary>
		/// NONE writes lines as given, and AES writes each line through AES.Encode as Base64.
		/// </summary>
		NONE = 0x00,
		AES = 0x01,
	}
	/// <summary>
	/// Cached on the first access to Instance.
	/// </summary>
	protected static FileIO instance;
	/// <summary>
	/// Key material for AES; changing it means files written with SECURITY_TYPE.AES no longer
	/// decode to their original lines.
	/// </summary>
	private string Password = "YOUR_FILE_PASSWORD_PLACEHOLDER";
	
	
	public static FileIO Instance
	{
		get {
			// Looks up a FileIO in the scene once. If none exists it logs through SystemEngine and
			// returns null, and it searches again on the next access.
			if(instance == null){
				instance = (FileIO)FindObjectOfType(typeof(FileIO));
				if (instance == null){
					SystemEngine.Instance.LogError("FileIO Instance Error");
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Null until Awake runs, so AES-mode reads or writes made before then fail inside their try
	/// blocks.
	/// </summary>
	public AesCrypt AES { get; set; }
	void Awake()
	{
		AES = new AesCrypt(Password);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Gives the same result as FileDataLibrary.FilesForExists and creates no folder.
	/// </summary>
	public bool FilesForExists(string FileName, string DirName = null)
	{
		if(Application.platform == RuntimePlatform.Android){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			return File.Exists(Path.Combine(filepath, FileName));
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}
			
			return File.Exists(Path.Combine(filepath, FileName));
		}else{
			string filepath = Application.dataPath;
			filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			return File.Exists(Path.Combine(filepath, FileName));
		}
	}
	
	/// <summary>
	/// Creates the DirName subfolder when one is given, then returns root/DirName/FileName under
	/// the same root rules as FileDataLibrary.pathForDocumentsFiles.
	/// </summary>
	public string PathForDocumentsFiles(string FileName, string DirName = null)
	{
		if(Application.platform == RuntimePlatform.Android){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				Directory.CreateDirectory(Path.Combine(filepath, DirName));
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			return Path.Combine(filepath, FileName);
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				Directory.CreateDirectory(Path.Combine(filepath, DirName));
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}
			
			return Path.Combine(filepath, FileName);
		}else{
			string filepath = Application.dataPath;
			filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			if(DirName != null){
				Directory.CreateDirectory(Path.Combine(filepath, DirName));
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}
			
			return Path.Combine(filepath, FileName);
		}
	}
	
	public void WriteStringToFile(string str, string filename, string DirName = null){
		
		string path = null;
		if(DirName == null){
			path = PathForDocumentsFiles(filename);
		}else{
			path = PathForDocumentsFiles(filename, DirName);
		}
		
		FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter writer = new StreamWriter(stream);
		writer.WriteLine(str);
		writer.Close();
		stream.Close();
	}
	
	public void WriteStringListToFile(string[] str, string filename, string DirName){
		
		string path = PathForDocumentsFiles(filename, DirName);
		FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter writer = new StreamWriter(stream);
		foreach(string temp in str){
			writer.WriteLine(temp);
		}

		writer.Close();
		stream.Close();
	}	
	
	/// <summary>
	/// Reads the first line only, from the root folder only; returns null when the file is missing
	/// or empty.
	/// </summary>
	public string readStringFromFile(string filename) {
		string path = PathForDocumentsFiles(filename);
		
		if(File.Exists(path))
		{
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader reader = new StreamReader(stream);
			string str = null;

			str = reader.ReadLine();
			
			reader.Close();
			stream.Close();
			
			return str;
		}

		return null;
	}
	/// <summary>
	/// Returns null for a missing file and an empty array for an empty one, and also creates the
	/// subfolder.
	/// </summary>
	public string[] readStringListFromFile(string filename, string DirName) {
		string path = PathForDocumentsFiles(filename, DirName);
		
		if(File.Exists(path)){
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader reader = new StreamReader(stream);
			List<string> str = new List<string>();
			while(reader.Peek() >= 0){
				str.Add(reader.ReadLine());
			}

			reader.Close();
			stream.Close();
			
			return str.ToArray();
		}
		
		return null;
	}
	
	
	
	/// <summary>
	/// Writes one line per entry and replaces any existing file. An error while writing lines
	/// returns false, but FileMode.Create has already truncated the file, so it may be left empty
	/// or partial; errors from opening the file are not caught here. An entry containing a newline
	/// becomes two lines in NONE mode, while AES output is Base64 and stays on one line.
	/// </summary>
	public bool FileWriting(string filename, string DirName, SECURITY_TYPE st, string[] strData)
	{
		string path = PathForDocumentsFiles(filename, DirName);
		
		using(FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)){
			using(StreamWriter writer = new StreamWriter(stream)){
				try
				{
					foreach(var w in strData)
					{
						if(st == SECURITY_TYPE.NONE)
						{
							writer.WriteLine(w);
						}
						else if(st == SECURITY_TYPE.AES)
						{
							writer.WriteLine(AES.Encode(w));
						}
					}
				}
				catch
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns one entry per line, decoding each with AES when st is AES. It logs the message and
	/// returns null when the file is missing or any line fails, for example a non-Base64 line in
	/// AES mode. An empty line comes back as an empty string.
	/// </summary>
	public string[] FileReading(string filename, string DirName, SECURITY_TYPE st)
	{
		string path = PathForDocumentsFiles(filename, DirName);
		
		if(File.Exists(path)){
			List<string> str = new List<string>();

			using(FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)){
				using(StreamReader reader = new StreamReader(stream)){
				
					try{
						while(reader.Peek() >= 0){
							string strOut = string.Empty;
							if(st == SECURITY_TYPE.NONE)
							{
								strOut = reader.ReadLine();
							}
							else if(st == SECURITY_TYPE.AES)
							{
								strOut = AES.Decode(reader.ReadLine());
							}
							str.Add(strOut);
						}
					}
					catch(Exception e)
					{
						Debug.LogError(e.Message);
						return null;
					}
				}
			}
			
			return str.ToArray();
		}
		
		return null;
	}

	/// <summary>
	/// Returns true only when the file existed and File.Delete did not throw.
	/// </summary>
	public bool FileDelete(string filename, string DirName)
	{
		bool b = false;

		if(FilesForExists(filename, DirName))
		{
			string path = PathForDocumentsFiles(filename, DirName);
			
			try{
				// Set before the call and reset in catch, so an exception from Delete yields
				// false.
				b = true;
				File.Delete(path);
			}
			catch{
				b = false;
			}
		}else{
			b = false;
		}
		
		return b;
	}
	
}
