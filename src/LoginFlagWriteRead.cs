/*
 * Keeps login flags in a text file under the persistent data path. Write appends text to the file,
 * and Read returns its last line, creating the folder and the file if they are missing. loginOrNot
 * checks whether a string holds a flag. On a fresh install Read must run before Write, because
 * only Read creates the folder; otherwise Write's append throws, and the error is caught and
 * logged.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;

public class LoginFlagWriteRead : MonoBehaviour {
	private static string fileName = "loginF.txt";
	private static string path { get { return Application.persistentDataPath + "/SaveData/"; } }

	//写入登陆标识
	public void Write(string msg) {
		try {
			FileStream fs = new FileStream (path + fileName, FileMode.Append);
			StreamWriter sw=new StreamWriter(fs);
			sw.Write (msg);
			sw.Flush ();
			sw.Close ();
			fs.Close ();
		} catch (IOException e) {
			Debug.LogError (e);
		}
	}

	public string Read()
	{
		// Stays empty when the file has no lines or reading fails.
		string lastLine = string.Empty;
		try 
		{
			if (!Directory.Exists (path)) 
			{
				Directory.CreateDirectory (path);
			}

			FileStream fs=new FileStream(path + fileName,FileMode.OpenOrCreate);
			StreamReader sr=new StreamReader(fs);

			string line;
			while ((line = sr.ReadLine()) != null)
			{
				lastLine = line.ToString();
			}
			sr.Close();
			fs.Close();
		}
		catch (IOException e)
		{
			Debug.LogError (e.ToString ());
		}

		return lastLine;
	}

	/// <summary>
	/// 判断是否登陆过
	/// </summary>
	public bool loginOrNot(string flagStr, string flag)
	{
		bool loggedIn = false;

		// An empty flag matches any string, because IndexOf returns 0 for it.
		if (flagStr.IndexOf (flag) > -1) 
		{
			loggedIn = true;
		} 
		else 
		{
			loggedIn = false;
		}

		return loggedIn;
	}

	private void Create() 
	{
		FileStream fs=new FileStream(path,FileMode.Create);
		StreamWriter sw=new StreamWriter(fs);

		sw.Write (string.Empty);
		sw.Flush();
		sw.Close();
		fs.Close();
	}
}
