/*
 * Keeps a list of uid strings as a JSON array in a file under the persistent data path, one file
 * per server and user. Each public call gets the path from get_black_uids_path (which creates the
 * folder and seeds the file with "[]" when missing), reads and parses the whole file, edits it in
 * memory and rewrites the whole file through saveData. isEncode applies JHCodeUtil encryption on
 * both read and write, and it is false here. Because the path is built from AppGlobal.serverId and
 * USER_ID, these must be set first or the file lands under their defaults "-1" and "0".
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;

public class BlackPlayerList
{
    private static string get_black_uids_path()
    {
        string root = Application.persistentDataPath + "/" + AppGlobal.serverId + "/" + AppGlobal.USER_ID;
        if (!Directory.Exists(root))
        {
            Directory.CreateDirectory(root);
        }

        string fileName = root + "/black_uids";
        if (!File.Exists(fileName))
        {
			FileStream fs = new FileStream(fileName, FileMode.CreateNew);
            fs.Close();

			// The file is seeded with an empty array so a later getContent parses a list instead
			// of returning null.
			StreamWriter sw = new StreamWriter(fileName, false);
			string dataString = "[]";
			if (isEncode)
			{
				dataString = JHCodeUtil.Encrypt (dataString);
			}
			sw.Write(dataString);
			sw.Flush();
			sw.Close();
        }
		
		return fileName;
    }
	
	public static JsonData getContent()
	{
		string path = get_black_uids_path ();
		string json = File.ReadAllText (path);
		if (isEncode) {
			json = JHCodeUtil.Decrypt (json);
		}
		if (string.IsNullOrEmpty (json)) {
			return null;		
		}
		JsonData jd = JHJsonUtils.getJson (json);
		return jd;
	}
	
	public static void addIntoList(string uid)
	{
		JsonData d = getContent ();
		if (d == null) {
			d = new JsonData();
			d.Add(uid);
		}
		else {
			// Duplicates are skipped, so each uid is stored at most once.
			if(isInList(uid, d) == -1){
				d.Add(uid);
			}
		}
		saveData (d);
	}
	
	public static void removeList(string uid)
	{
		JsonData d = getContent ();
		if (d == null) {
		    return;
		}
		else 
		{
			int result = isInList(uid, d);
			if(result != -1)
			{
				// JsonData implements IList, which gives index-based removal of the position
				// isInList found.
				IList list = d;
				list.RemoveAt(result);
			}
		}
		saveData (d);
	}
	
	private static int isInList(string uid, JsonData d)
	{
		if (d == null) {
			return -1;		
		}
		for (int i = 0; i < d.Count; i++) {
			// Entries are compared through ToString, so a uid stored as a number still matches its
			// text form.
			string v = d[i].ToString();
			if (v == uid) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the index in the file, or -1 when absent, so callers test against -1 rather than a
	/// bool.
	/// </summary>
	public static int isInBlackList(string uid)
	{
		JsonData d = getContent ();
		return isInList (uid, d);
	}
	
	public static void saveData(JsonData d)
	{
		if (d == null) {
			return;		
		}
		string json = d.ToJson ();
		string path = get_black_uids_path ();
		StreamWriter sw = new StreamWriter (path, false);
		if (isEncode) {
			json = JHCodeUtil.Encrypt (json);
		}
		sw.Write (json);
		sw.Flush ();
		sw.Close ();
	}
	
	private static bool isEncode = false;
}
