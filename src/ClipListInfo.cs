/*
 * Caches one thumbnail image per clip path in two parallel lists, ClipName and Bitmaps, which must
 * stay the same length with matching indexes. Add loads the image and either replaces the cached
 * one for a known path or appends both. Delete, Replace and GetBitMap find clips by exact path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Screener;

public static class ClipListInfo
{
	public static List<string> ClipName = new List<string>();

	public static List<Image> Bitmaps = new List<Image>();

	public static void Add(string myClip)
	{
		if (string.IsNullOrEmpty(myClip))
		{
			return;
		}
		// The thumbnail sits beside the clip, "a.mp4" giving "a.jpg"; if it is missing,
		// card-thumbnail.png from the program's folder is used.
		string path = myClip.Replace(".mp4", ".jpg");
		if (!File.Exists(path))
		{
			path = Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar + "card-thumbnail.png";
		}
		Image bitmap = Image.FromFile(path);
		for (int i = 0; i < ClipName.Count; i++)
		{
			if (ClipName[i] == myClip)
			{
				// A clip already cached keeps its slot and only gets the new image.
				Bitmaps[i] = bitmap;
				return;
			}
		}
		ClipName.Add(myClip);
		Bitmaps.Add(bitmap);
	}

	public static void Delete(string MyName)
	{
		if (string.IsNullOrEmpty(MyName))
		{
			return;
		}
		for (int i = 0; i < ClipName.Count; i++)
		{
			if (MyName == ClipName[i])
			{
				// Both lists drop the same index so they stay paired.
				ClipName.RemoveAt(i);
				Bitmaps.RemoveAt(i);
			}
		}
	}

	public static void DeleteAll()
	{
		ClipName.Clear();
		Bitmaps.Clear();
	}

	public static void Replace(string OldName, string NewName)
	{
		if (string.IsNullOrEmpty(OldName))
		{
			return;
		}
		int index = Find(OldName);
		if (index != -1)
		{
			// Only the name changes; the cached image stays at this index under the new name.
			ClipName[index] = NewName;
		}
	}

	public static int Find(string CName)
	{
		if (string.IsNullOrEmpty(CName))
		{
			return -1;
		}
		for (int i = 0; i < ClipName.Count; i++)
		{
			if (CName == ClipName[i])
			{
				return i;
			}
		}
		return -1;
	}

	public static Image GetBitMap(string myClip)
	{
		if (string.IsNullOrEmpty(myClip))
		{
			return null;
		}
		for (int i = 0; i < ClipName.Count; i++)
		{
			if (ClipName[i] == myClip)
			{
				return Bitmaps[i];
			}
		}
		return null;
	}
}
