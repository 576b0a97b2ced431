/*
 * Holds the shared in-memory list of clips and sorts, looks up and hides its entries. AddClip
 * appends entries, SortList reorders them by the choice in the parent form's ClipListSort control,
 * and GetClip and FindClip turn a row or a name back into an entry. Hiding works by renaming, so a
 * lookup by the plain name misses a hidden clip.
 */
using System;
using System.Collections.Generic;

namespace Screener;

public static class ClipList
{
	public static List<ClipType> Clips = new List<ClipType>();

	public static void ClearAll()
	{
		Clips.Clear();
	}

	public static void SortList()
	{
		int order = Misc.gParent.ClipListSort.SelectedIndex;
		if (order < 0)
		{
			order = 0;
		}
		// Choices 0 and 1 sort by name, 2 and 3 by FileCreationTime, 4 and 5 by Clr, each pair
		// ascending then descending; no selection (-1) becomes name ascending.
		switch (order)
		{
		case 4:
			Clips.Sort((ClipType a, ClipType b) => a.Clr.CompareTo(b.Clr));
			break;
		case 5:
			// Swapping the parameter names reverses the comparison, which gives descending order.
			Clips.Sort((ClipType b, ClipType a) => a.Clr.CompareTo(b.Clr));
			break;
		case 0:
			Clips.Sort((ClipType a, ClipType b) => a.ClipName.CompareTo(b.ClipName));
			break;
		case 1:
			Clips.Sort((ClipType b, ClipType a) => a.ClipName.CompareTo(b.ClipName));
			break;
		case 2:
			// FileCreationTime is a string, so this compares text, not dates.
			Clips.Sort((ClipType a, ClipType b) => a.FileCreationTime.CompareTo(b.FileCreationTime));
			break;
		case 3:
			Clips.Sort((ClipType b, ClipType a) => a.FileCreationTime.CompareTo(b.FileCreationTime));
			break;
		}
	}

	public static void AddClip(string clipname, string WriteTime, string duration, string picon, string starttc, int clr, int Width, int Height, bool paused)
	{
		ClipType clipType = new ClipType();
		clipType.ClipName = clipname;
		clipType.FileCreationTime = WriteTime;
		clipType.Duration = duration;
		clipType.PiconFileName = picon;
		clipType.StartTc = starttc;
		clipType.Clr = clr;
		clipType.Width = Width;
		clipType.Height = Height;
		Clips.Add(clipType);
	}

	public static ClipType GetClip(int row)
	{
		if (row < 0)
		{
			return null;
		}
		if (row > Clips.Count - 1)
		{
			return null;
		}
		return Clips[row];
	}

	public static int Count()
	{
		return Clips.Count;
	}

	public static int FindClip(string filename)
	{
		for (int i = 0; i < Clips.Count; i++)
		{
			if (filename == Clips[i].ClipName)
			{
				return i;
			}
		}
		return -1;
	}

	public static void Hide(string filename)
	{
		if (!string.IsNullOrEmpty(filename))
		{
			int index = FindClip(filename);
			if (index != -1)
			{
				Clips[index].ClipName += ".hidden";
			}
		}
	}

	public static void UnHide(string filename)
	{
		if (!string.IsNullOrEmpty(filename))
		{
			int index = FindClip(filename);
			if (index != -1)
			{
				// The caller passes the hidden name, and every ".hidden" in it is removed.
				Clips[index].ClipName = Clips[index].ClipName.Replace(".hidden", "");
			}
		}
	}
}
