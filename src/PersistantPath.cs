/*
 * Picks one writable folder for save files and records whether file names there may contain an
 * equals sign. The persistantFolder getter runs the search only on its first access and keeps the
 * result in static fields that all callers share. The search tries Unity's persistentDataPath
 * first and then several fixed Android paths built from the bundle identifier. Each candidate goes
 * through checkFolder, and the search stops at the first directory where a marker file exists or
 * can be written. If no candidate passes, the folder stays null.
 */
using UnityEngine;
using System;
using System.IO;

public class PersistantPath : MonoBehaviour
{
    static private string _persistantFolder;
    /// <summary>
    /// This is set only when a folder is chosen. It stays false if no folder passes or if the probe
    /// file throws.
    /// </summary>
    static public bool isAllowedEqualSign;

    /// <summary>
    /// This guards the search so it runs once, even when nothing is found and _persistantFolder
    /// stays null.
    /// </summary>
    static bool _persistantChecked = false;
	static private void checkEqualSign(String path) {
		try {
			// The probe file's name contains '='. If the file exists after the write, the file
			// system accepts that character in names.
			var probe_path = Path.Combine(path, "UCore=");
			if (File.Exists(probe_path)) {
				isAllowedEqualSign = true;
			} else {
				File.WriteAllText(probe_path, "1");
				if (File.Exists(probe_path)) {
					isAllowedEqualSign = true;
				} else {
					isAllowedEqualSign = false;
				}
			}
		} catch (Exception e) {
		}
	}

    static private bool IsDirectoryWritable(string path)
    {
        try
        {
            if (!Directory.Exists(path))
                return false;
            const string filename = "UCore.u";
            var marker_path = Path.Combine(path, filename);
            // A marker left by an earlier run is enough proof, so the write is skipped.
            if (File.Exists(marker_path)) {
                return true;
            }
            File.WriteAllText(marker_path, "1");
            if (File.Exists(marker_path)) {
                return true;
			}
			return false;
        }
        catch
        {
            return false;
        }
    }

    static public string persistantFolder {
        get {
            // Later reads return the cached value, including a cached null.
            if (!_persistantChecked) {
                findPersistantFolder();
                Debug.Log("Persistant folder=" + _persistantFolder);
                Debug.Log("Default folder=" + Application.persistentDataPath);
                _persistantChecked = true;
            }
            return _persistantFolder;
        }
    }

    static private void findPersistantFolder()
    {
        checkFolder(Application.persistentDataPath);
		// Every call after a folder is set returns at once, so the order of these lines is the
		// priority order.
		checkFolderFromComponents ("storage", "emulated", "0", "Android", "data", Application.bundleIdentifier, "files");
        checkFolderFromComponents("data", "data", Application.bundleIdentifier, "files");
        checkFolderFromComponents("storage", "sdcard0", "Android", "data", Application.bundleIdentifier, "files");
        checkFolderFromComponents("storage", "sdcard1", "Android", "data", Application.bundleIdentifier, "files");
        checkFolderFromComponents("mnt", "sdcard", "Android", "data", Application.bundleIdentifier, "files");
    }

    static private void checkFolder(string str) {
        if (_persistantFolder != null) return;
		if (IsDirectoryWritable (str)) {
            _persistantFolder = str;
			checkEqualSign (_persistantFolder);
        }
    }

    static void checkFolderFromComponents(params string[] components)
    {
		if (_persistantFolder != null)
			return;
        try
        {
            // Example: ("data", "data", id, "files") becomes "/data/data/<id>/files" where the
            // separator is '/'.
            var str = Path.DirectorySeparatorChar + string.Join("" + Path.DirectorySeparatorChar, components);
			// Only the last level may be created here. If the parent is missing, the candidate is
			// skipped instead of having its whole path built.
			if (!Directory.GetParent (str).Exists)
				return;
            if (!Directory.Exists(str))
            {
                Debug.Log("creating directory: " + str);
                Directory.CreateDirectory(str);
            }
            Debug.Log("Check folder= " + str);
            checkFolder(str);
        }
        catch (Exception ex)
        {
            // An exception only logs and skips this candidate, and the search goes on with the
            // next line.
            Debug.LogException(ex);
        }
    }

}
