/*
 * Static file helpers. UrlFile turns paths into URLs for the WWW-based loaders, which spin until
 * the request is done. LoadText can fall back to SaveText to create a missing file. Save and Load
 * persist objects with BinaryFormatter through a shared binder. Further helpers create
 * directories, gather files by pattern, and run an external command, returning its output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TORDAZA{
    public class Editors : MonoBehaviour{

		#region IO Library
		//check path if not create one
		public static bool TouchPath( string path ){
			// Returns false when the directory already exists, and true only after creating it.
			if(Directory.Exists(path)){
				return false;
			}
			Directory.CreateDirectory(path);
			return true;
		}
		
		//from a given string path to a readable one
		public static string MakeRelativePath(string s){
			// form file name to asset name
			if(s.StartsWith(Application.dataPath)){
				// With dataPath "/Proj/Assets" and s "/Proj/Assets/Models/a.fbx", the result is
				// "Assets/Models/a.fbx"; paths outside dataPath are returned unchanged.
				return "Assets" + s.Substring(Application.dataPath.Length);
			}
			return s;
		}
		
		public static string UrlFile(string fname){
			string path = fname;
			if (!fname.StartsWith("jar:"))
				path = "file://" + fname.CleanPath();
			return path;
		}

		public static bool FileExists(string fname){
			return File.Exists(fname);
		}
	
		//loader from a given file name
		public static string LoadText(string fname, bool create_if_missed = false){
			string content = string.Empty;
			if(fname == null || fname == string.Empty)return content;
			WWW file = new WWW(UrlFile(fname));
			// The calling thread spins here until the request completes.
			while(!file.isDone) {}
			// An existing but empty file also has size 0, so it follows the missing-file branch,
			// and every failure returns an empty string.
			if(file.size > 0){
				return file.text;
			}else if(create_if_missed){
				// create_if_missed is passed on as create_path, so the folder is made too.
				SaveText(fname, content, create_if_missed);
			}else{
				Debug.Log("!!CANT FIND " + fname);
			}
			return content;
		}

        public static byte[] LoadBinary(string fname){
			if(fname == null || fname == string.Empty)return null;
			// Unlike LoadText, this reads through File directly, so the name must be a filesystem
			// path rather than a URL.
			if(File.Exists (fname)){
				Debug.Log ("LOAD BINARY " + fname);
				return File.ReadAllBytes(fname);
			}
			return null;
		}
		
		//remove a given file
		public static void RemoveFile(string fname){
			File.Delete(fname);
		}
		
		//loaded after parsed using an url
		public delegate void ResponseWWW(WWW response);
		/// <summary>
		/// A coroutine that must be run with StartCoroutine; it calls the callback once, with null
		/// for an empty URL or a request error, and polls at each end of frame.
		/// </summary>
		public static IEnumerator LoadFromURL(string url, ResponseWWW callback){
			if(url == null || url == string.Empty){
				callback(null);
				yield break;
			}
			WWW www = new WWW(UrlFile(url));
			while (!www.isDone) {
				yield return new WaitForEndOfFrame();
			}
			if (www.error == null) {
				callback(www);	//done
			} else {
				callback(null);	//error
			}
		}
		
		//save a file and create path for this if needed
		public static bool SaveText(string fname, string v, bool create_path = true){
			if(fname == null || fname == string.Empty)return false;
			Debug.Log("SAVE TEXT " + fname);
			if(create_path)Directory.CreateDirectory(Path.GetDirectoryName(fname));
			FileInfo fi = new FileInfo(fname);
			// Reaching this line always yields true; IO failures surface as exceptions rather than
			// as false.
			File.WriteAllText(fi.FullName, v);
			return true;
		}

		public sealed class VersionDeserializationBinder : SerializationBinder
		{ 
			public override Type BindToType( string assemblyName, string typeName )
			{ 
				if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) )
				{ 
					Type typeToDeserialize = null; 
					
					// The assembly name from the stream is replaced by the running assembly's, so
					// types resolve by name against this build.
					assemblyName = Assembly.GetExecutingAssembly().FullName; 
					
					// The following line of code returns the type. 
					typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName));
					
					return typeToDeserialize; 
				} 
				
				return null; 
			} 
		}


		public static bool Save(string fname, object obj, bool create_path = true){
			BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionDeserializationBinder();
            if (create_path)Directory.CreateDirectory(Path.GetDirectoryName(fname));
			// FileMode.Create overwrites an existing file.
			FileStream fp = new FileStream(fname, FileMode.Create);
			try{
				bf.Serialize(fp, obj);
			}catch(SerializationException e) {
				Debug.LogError("Can't serialize object in file " + fname + " with error: " + e.Message);
				fp.Close();
				return false;
			}
			fp.Close();			
			return true;
		}

		public static object Load(string fname){		
            object obj = null;
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionDeserializationBinder();
            try{
                // Reading through WWW lets this accept both plain paths and jar: URLs; null comes
                // back on a request error or a SerializationException.
                WWW file = new WWW(UrlFile(fname));
				while (!file.isDone) { }
				if (file.error != null)return null;
                Stream stream = new MemoryStream(file.bytes);
                obj = bf.Deserialize(stream);
				stream.Close();
			}catch(SerializationException e) { 
				Debug.LogError("Can't de-serialize object in file " + fname + " with error: " + e.Message);
				return null;
			}
			return obj;
		}
		
		//search of files(of a given filter) from a path, possibly recursively
		public static List<string> CollectFiles(List<string> dest, string from_path, string flt, bool recursive = true, string excluding = ""){
			if(dest == null)dest = new List<string>(16);
			bool exclude = excluding != string.Empty;

			// Several patterns are separated by ';', for example "*.png;*.jpg"; a file matching
			// two patterns is added twice.
			string[] flts = flt.Split(new char[]{';'});
			for(int s=0; s<flts.Length; ++s){
				string[] fs = Directory.GetFiles(from_path, flts[s], SearchOption.TopDirectoryOnly);
				int L =  fs.Length;
				for(int i=0; i<L; ++i) {
					// The excluding substring is tested against the full path, both for files here
					// and for directories below, where a match skips the whole subtree.
					if (!exclude || !fs[i].Contains(excluding))dest.Add(fs[i]);
				}
			}

			if(recursive){
				string[] ds = Directory.GetDirectories(from_path);
				int L =  ds.Length;
				for(int i=0; i<L; ++i){
					if (!exclude || !ds[i].Contains(excluding))dest = CollectFiles(dest, ds[i], flt, recursive, excluding);
				}
			}
			// Returns the same list that was passed in, or a new one when dest was null.
			return dest;
		}


		//export a shell(console would be win32's cmd.exe) command,and catch the result in the return string
		public static string Sys(string cmd, string ps){
			System.Diagnostics.Process p = new System.Diagnostics.Process();  
			p.StartInfo.CreateNoWindow = false;
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.RedirectStandardOutput = true; 
			p.StartInfo.RedirectStandardError = true;
			p.StartInfo.FileName = cmd;
			p.StartInfo.Arguments = ps;
			p.Start();
			// Both pipes are drained while the command runs: a full one would stop it for good.
			System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
			string res = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			string s = err.Result;
			// stdout is cleaned up only when stderr is empty; both parts are wrapped into one
			// labelled string.
			if(!string.IsNullOrEmpty(s))s = s.Trim().GetStringFromUnicode();
			if(!string.IsNullOrEmpty(res) && string.IsNullOrEmpty(s))res = res.Trim().GetStringFromUnicode();
			p.Close();
			return "stderr:[ " + s + "\n]\nstdout:[ " + res + "\n]\n";
		}
		
		#endregion
    }
}
