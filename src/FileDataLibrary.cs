/*
 * Static helpers that pick a save location per platform, read and write text files there, parse a
 * bundled CSV, and encrypt or decrypt strings with a password. On Android and iOS files live under
 * persistentDataPath; elsewhere they live in the folder that contains dataPath.
 * pathForDocumentsFiles is the only resolver that also creates the subfolder, and every read and
 * write method goes through it, while FilesForExists and FilesForSize build the same path without
 * creating anything. Encrypt and DecryptString both call GenerateKeyFromPassword, so each side
 * derives the same key and IV from a password.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

public class FileDataLibrary : MonoBehaviour{

    /// <summary>
    /// Returns whether the file exists at the path pathForDocumentsFiles would give, but never
    /// creates the subfolder. Appending '/' to DirName and then cutting at the last '/' leaves
    /// root/DirName with no trailing separator, so "save" becomes ".../save".
    /// </summary>
    public static bool FilesForExists(string FileName, string DirName = null)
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
			// Drops the last segment of dataPath so files sit beside the data folder:
			// "/Game/Game_Data" becomes "/Game".
			filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			return File.Exists(Path.Combine(filepath, FileName));
		}
	}

	/// <summary>
	/// Returns the length in bytes, using the same path rules as FilesForExists. FileInfo.Length
	/// throws FileNotFoundException when the file is missing, so check FilesForExists first.
	/// </summary>
	public static long FilesForSize(string FileName, string DirName = null)
	{
		if(Application.platform == RuntimePlatform.Android){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			FileInfo inf = new FileInfo(Path.Combine(filepath, FileName));
			return inf.Length;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			string filepath = Application.persistentDataPath;
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			FileInfo inf = new FileInfo(Path.Combine(filepath, FileName));
			return inf.Length;
		}else{
			string filepath = Application.dataPath;
			filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			if(DirName != null){
				filepath = Path.Combine(filepath, DirName+"/");
				filepath = filepath.Substring(0, filepath.LastIndexOf('/'));
			}

			FileInfo inf = new FileInfo(Path.Combine(filepath, FileName));
			return inf.Length;
		}
	}

	/// <summary>
	/// Builds the full path for FileName. When DirName is given it creates that subfolder first, so
	/// a following FileStream with FileMode.Create can open the file; CreateDirectory does nothing
	/// if the folder already exists. With a null DirName the file goes straight into the platform
	/// root.
	/// </summary>
	public static string pathForDocumentsFiles(string FileName, string DirName = null)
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

	/// <summary>
	/// Overwrites the file with str plus a newline, because FileMode.Create truncates any existing
	/// content. readStringFromFile reads it back, but only from the root folder and only up to the
	/// first line break.
	/// </summary>
	public static void writeStringToFile(string str, string filename, string DirName = null){
		
		string path = null;
		if(DirName == null){
			path = pathForDocumentsFiles(filename);
		}else{
			path = pathForDocumentsFiles(filename, DirName);
		}
		
		FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter writer = new StreamWriter(stream);
		writer.WriteLine(str);
		writer.Close();
		stream.Close();
	}
	/// <summary>
	/// Writes one line per array element and replaces any earlier file; readStringListFromFile
	/// turns the lines back into an array.
	/// </summary>
	public static void writeStringListToFile(string[] str, string filename, string DirName){
		
		string path = pathForDocumentsFiles(filename, DirName);
		FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter writer = new StreamWriter(stream);
		foreach(string temp in str){
			writer.WriteLine(temp);
		}

		writer.Close();
		stream.Close();
	}

	/// <summary>
	/// Stores the list with BinaryFormatter and replaces any earlier file; the result is binary
	/// rather than lines, so the string readers here cannot read it.
	/// </summary>
	public static void writeStringInByteListToFile(List<string> strObj, string filename, string DirName){
		string path = pathForDocumentsFiles(filename, DirName);
		FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(stream, strObj);
		stream.Close();
	}

	/// <summary>
	/// Reads only the first line of filename in the root folder. Returns null when the file is
	/// missing, and also when it is empty, because ReadLine returns null at end of stream.
	/// </summary>
	public static string readStringFromFile(string filename) {
		string path = pathForDocumentsFiles(filename);
		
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
	/// Reads every line into an array, or returns null when the file does not exist; an existing
	/// empty file gives an empty array. Because the path comes from pathForDocumentsFiles, this
	/// call also creates the subfolder.
	/// </summary>
	public static string[] readStringListFromFile(string filename, string DirName) {
		string path = pathForDocumentsFiles(filename, DirName);
		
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
	/// One CSV row: the first column is ID, the second NAME, the third TYPE.
	/// </summary>
	public class TESTDATAFORMAT {
		public int ID { get; set; }
		public string NAME { get; set; }
		public int TYPE { get; set; }
		
		public override string ToString() {
			string mess = "{ ID=" + ID.ToString() + " NAME=" + NAME.ToString() + " TYPE=" + TYPE.ToString() + " }";
			return mess;
		}
	}
	/// <summary>
	/// Parses the text asset csv/test from Resources, one record per line, and prints those with ID
	/// below 10. There is no header skip and no quoting, so every line needs at least three
	/// comma-separated fields with integers in the first and third; otherwise int.Parse or the
	/// array index throws. For the line "3,Sword,1" the record is ID 3, NAME Sword, TYPE 1, and it
	/// is printed.
	/// </summary>
	public static void LoadingCSV()
	{
		string tempStr = System.String.Empty;
		string csvText;
		// ロードするcsvを指定します。
		TextAsset csvFile = Instantiate(Resources.Load("csv/test")) as TextAsset;
		// Only the text is kept, and the instantiated copy is destroyed right after.
		csvText = csvFile.text;
		Destroy(csvFile);
		var tableData = new List<TESTDATAFORMAT> ();
		
		using (StringReader reader = new StringReader (csvText))
		{
			// 行単位でcsvファイルを読み込みます。
			while ((tempStr = reader.ReadLine ()) != null) 
			{
				var w = new FileDataLibrary.TESTDATAFORMAT();
				// カンマ区切りでcsvデータを配列にします。
			    var tmp = tempStr.Split (',');

				w.ID =int.Parse(tmp[0]);
				w.NAME = tmp[1];
				w.TYPE = int.Parse(tmp[2]);
				
				tableData.Add(w);
				
				w = null;
			}
			reader.Close ();
		}

		// The query runs lazily inside the foreach, so it has to finish before tableData.Clear
		// below empties the list.
		var lst = from p in tableData where p.ID < 10 select p;
		foreach(var w in lst)
		{
			print (w.ToString());
		}
		
		tableData.Clear ();
	}
	
	/// <summary>
	/// Default password for the one-argument Encrypt and DecryptString; changing it means text
	/// encrypted earlier with those overloads no longer decrypts.
	/// </summary>
	static string RJ_256_PASS = "YOUR_RJ_256_PASSWORD_PLACEHOLDER";
	/// <summary>
	/// Salt for every key derivation, whatever password is passed; changing it invalidates all
	/// earlier ciphertext.
	/// </summary>
	static string RJ_256_SALT = "YOUR_RJ_256_SALT_PLACEHOLDER";
	// encrypt
	public static string Encrypt(string text, string password)
	{
		// Encrypts UTF-8 text and returns Base64. With RijndaelManaged's default 256-bit key and
		// 128-bit block, GenerateKeyFromPassword yields 32 key bytes and 16 IV bytes. The same
		// password always gives the same key and IV, so the same text always gives the same
		// output.
		var r = new RijndaelManaged();
		byte[] key, iv;
		GenerateKeyFromPassword(password, r.KeySize, out key, r.BlockSize, out iv);
		r.Key = key;
		r.IV = iv;
		
		byte[] valueBytes = Encoding.UTF8.GetBytes(text);
		
		var encryptor = r.CreateEncryptor();
		byte[] encrypted = encryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length);
		encryptor.Dispose();

		return Convert.ToBase64String(encrypted);
	}
	
	public static string Encrypt(string text)
	{
		// Same steps as Encrypt(text, password), with RJ_256_PASS as the password.
		string password  = RJ_256_PASS;
		var r = new RijndaelManaged();
		byte[] key, iv;
		GenerateKeyFromPassword(password, r.KeySize, out key, r.BlockSize, out iv);
		r.Key = key;
		r.IV = iv;
		
		byte[] valueBytes = Encoding.UTF8.GetBytes(text);
		
		var encryptor = r.CreateEncryptor();
		byte[] encrypted = encryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length);
		encryptor.Dispose();

		return Convert.ToBase64String(encrypted);
	}

	// decrypt
	public static string DecryptString(string text, string password)
	{
		// Reverses Encrypt: it Base64-decodes, decrypts with the key and IV derived from password,
		// and reads the bytes as UTF-8. Text that isn't Base64 throws FormatException, and the
		// password must match the one used to encrypt.
		var r = new RijndaelManaged();
		byte[] key, iv;
		GenerateKeyFromPassword(password, r.KeySize, out key, r.BlockSize, out iv);
		r.Key = key;
		r.IV = iv;
		
		byte[] valueBytes = Convert.FromBase64String(text);
		
		var encryptor = r.CreateDecryptor();
		byte[] encrypted = encryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length);
		encryptor.Dispose();

		return Encoding.UTF8.GetString(encrypted);
	}
	
	public static string DecryptString(string text)
	{
		// Pairs with the one-argument Encrypt.
		string password = RJ_256_PASS;
		var r = new RijndaelManaged();
		byte[] key, iv;
		GenerateKeyFromPassword(password, r.KeySize, out key, r.BlockSize, out iv);
		r.Key = key;
		r.IV = iv;
		
		byte[] valueBytes = Convert.FromBase64String(text);
		
		var encryptor = r.CreateDecryptor();
		byte[] encrypted = encryptor.TransformFinalBlock(valueBytes, 0, valueBytes.Length);
		encryptor.Dispose();

		return Encoding.UTF8.GetString(encrypted);
	}

	// make key
	private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
	{
		// Derives the key and IV with PBKDF2 (Rfc2898DeriveBytes) over the salt, at 1000
		// iterations. The key bytes are taken first and the IV bytes continue from the same
		// stream, so this order must stay fixed for encryption and decryption to agree. The salt
		// must be at least 8 bytes, or the constructor throws.
		var saltBytes = Encoding.UTF8.GetBytes(RJ_256_SALT);
		var rfc = new Rfc2898DeriveBytes(password, saltBytes);

		rfc.IterationCount = 1000;
		
		key = rfc.GetBytes(keySize / 8);
		iv = rfc.GetBytes(blockSize / 8);
	}
}
