/*
 * Keeps a list of notes with display and publishing settings and converts note pitches between
 * strip sizes 15, 20 and 30. It answers time-window queries for playback and editing and persists
 * everything to PlayerPrefs under keys suffixed with a slot index. Deletion is two-stage: a flag
 * hides a note from queries, counts and saves, and a separate call removes it and destroys its
 * indicator object. getDeltaNotes is stateful through lastTime, and removeDuplicateNotes drives it
 * block by block, restoring lastTime afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Strip {
	public string name;
	public string contact;
	public string credits;
	public string info;
	public List<Note> noteArray;
	public List<Note> tempNoteArray;
	public float stripLength;
	/// <summary>
	/// End of the previous getDeltaNotes window; the next call starts its window here.
	/// </summary>
	public float lastTime;
	public float beatsPerMinute;
	public int noteTextureIndex;
	public int doLoop;
	public int doLoopPublish;
	public int allowEditingPublish;
	public int autoPlayPublish;
	public int stripSize;
	public bool notesNeedCleanup;
	
	public Strip()
	{
		noteArray = new List<Note>();
		lastTime = 0;
		name = string.Empty;
		credits = string.Empty;
		contact = string.Empty;
		info = string.Empty;
		beatsPerMinute = 1;
		noteTextureIndex = 0;
		doLoop = 1;
		doLoopPublish = 1;
		allowEditingPublish = 0;
		autoPlayPublish = 1;
		stripSize = 15;
		notesNeedCleanup = false;
		stripLength = 26;
	}
	
	/// <summary>
	/// Shifts every note's pitch from the layout of startsize to that of incomingsize, clamping to
	/// the target range. Size pairs not handled below only have their sharp flags recomputed.
	/// </summary>
	public void convertStripSize(int startsize, int incomingsize)
	{
		if (startsize == incomingsize) return;
		
		// Example: going from 15 to 20, pitch 20 becomes 28; from 20 to 15, pitch 5 becomes -3 and
		// is clamped to 0.
		if (startsize == 15 && incomingsize == 20)
		{
			foreach(Note note in this.noteArray)
			{
				note.pitch = note.pitch + 8;
				note.pitch = Mathf.Clamp(note.pitch, 0, 34);
			}
		}
		
		if (startsize == 15 && incomingsize == 30)
		{
			foreach(Note note in this.noteArray)
			{
				note.pitch = note.pitch + 6;
				note.pitch = Mathf.Clamp(note.pitch, 0, 29);
			}
		}

		if (startsize == 20 && incomingsize == 15)
		{
			foreach(Note note in this.noteArray)
			{
				note.pitch = note.pitch - 8;
				note.pitch = Mathf.Clamp(note.pitch, 0, 25);
			}
		}
		
		if (startsize == 20 && incomingsize == 30)
		{
			foreach(Note note in this.noteArray)
			{
				// Listed low and top pitches get fixed targets; any other pitch drops by 2, so
				// pitch 10 becomes 8.
				if (note.pitch == 31) { note.pitch = 28; }
				else if (note.pitch == 7) { note.pitch = 6; }
				else if (note.pitch == 5) { note.pitch = 5; }
				else if (note.pitch == 4) { note.pitch = 4; }
				else if (note.pitch == 2) { note.pitch = 3; }
				else if (note.pitch == 0) { note.pitch = 2; }
				else { note.pitch = note.pitch - 2; }

				note.pitch = Mathf.Clamp(note.pitch, 0, 29);
			}	
		}
		
		if (startsize == 30 && incomingsize == 15)
		{
			foreach(Note note in this.noteArray)
			{
				note.pitch = note.pitch - 6;
				note.pitch = Mathf.Clamp(note.pitch, 0, 25);
			}
		}
		
		if (startsize == 30 && incomingsize == 20)
		{
			foreach(Note note in this.noteArray)
			{
				// Mirror of the 20-to-30 table: pitch 29 becomes 33, 3 becomes 2, and an unlisted
				// pitch such as 10 rises to 12.
				if (note.pitch <= 2) { note.pitch = 0; }
				else if (note.pitch == 3) { note.pitch = 2; }
				else if (note.pitch == 4) { note.pitch = 4; }
				else if (note.pitch == 5) { note.pitch = 5; }
				else if (note.pitch == 6) { note.pitch = 7; }
				else if (note.pitch == 28) { note.pitch = 31; }
				else if (note.pitch == 29) { note.pitch = 33; }
				else { note.pitch = note.pitch + 2; }

				note.pitch = Mathf.Clamp(note.pitch, 0, 34);
				note.isSharpNote = note.isSharp(incomingsize);
			}	
		}
		
		// Sharp flags depend on the strip size, so every note is re-evaluated at the new size.
		foreach(Note note in this.noteArray)
			note.isSharpNote = note.isSharp(incomingsize);
	}
	
	public void addNote(Note note)
	{
		noteArray.Add(note);
	}
	
	/// <summary>
	/// Soft delete: the note stays in noteArray but is skipped by queries, counts and saves until
	/// deleteNote removes it.
	/// </summary>
	public Note deleteFlag(int index)
	{
		Note note = noteArray[index];
		note.isDeleted = true;
		return note;
	}
	
	public void deleteNote(int index)
	{
		System.Console.WriteLine("actually deleting a note 2");
		Note note = noteArray[index];
		GameObject.Destroy(note.noteIndicator.gameObject, 0);
		noteArray.RemoveAt(index);
	}
	
	public Note deleteFlag(Note note)
	{
		note.isDeleted = true;
		return note;
	}
	
	public void deleteNote(Note note)
	{
		// Unlike the index overload, this one tolerates a null note or a missing indicator before
		// removing the note from the list.
		if (note != null && note.noteIndicator && note.noteIndicator.gameObject) GameObject.Destroy(note.noteIndicator.gameObject, 0);
		noteArray.Remove(note);
	}
	
	public void removeDuplicateNotes(int stripBlockCount)
	{
		bool isTrue = true;
		// Runs only when no key is held.
		if (Input.anyKey) return;
		
		float blocks = 10;
		int ct = 0;
		
		float oldTime = this.lastTime;
		
		// Walks ten blocks. For block k the window starts at k-1 and ends at
		// k*(stripBlockCount/10)+0.1; with stripBlockCount 20, block 1 covers 0 to 2.1 and block 2
		// covers 1 to 4.1.
		for (int k = 1; k < blocks+1; k++)
		{
			lastTime = k-1;
			float qt = k*(stripBlockCount/blocks)+0.1f;
			tempNoteArray = getDeltaNotes(qt);
			
			foreach (Note note1 in tempNoteArray)
			{
				if (note1.isDeleted == isTrue) continue;
				
				// Marks note1 with -100 so the inner loop skips comparing it with itself; it is
				// reset to -1 afterwards, which getNotesBetweenTimesAsInt reads as no override.
				note1.temppitch = -100;
				
				foreach (Note note2 in tempNoteArray)
				{
					if (note2.temppitch == note1.temppitch) continue;
					if ( note2.isDeleted == isTrue) continue;
					
					if (note1.pitch == note2.pitch && Mathf.Approximately(note1.time, note2.time))
					{
						// Of two notes with the same pitch and nearly equal time, the selected one
						// survives; if note2 is not selected, note2 is flagged instead.
						if (note2.isSelected)
							note1.isDeleted = true;
						else
							note2.isDeleted = true;
						
						ct++;
					}
				}
				
				note1.temppitch = -1;
			} 
		}
		
		tempNoteArray.Clear();
		// Restores the playback position that the block queries overwrote.
		lastTime = oldTime;
		notesNeedCleanup = false;
	}
	
	/// <summary>
	/// Returns active, non-deleted notes crossed since the previous call. Moving forward it takes
	/// times in [lastTime, currentTime); moving backward it takes times in (currentTime, lastTime].
	/// </summary>
	public List<Note> getDeltaNotes(float currentTime)
	{
		bool isTrue = true;
		
		List<Note> notes = new List<Note>();
		
		// Same position: nothing is returned and lastTime stays unchanged.
		if (currentTime == lastTime) return notes;
		
		
		for (int i = 0; i < noteArray.Count; i++) 
		{
			Note note = noteArray[i];
			if (note.isDeleted == isTrue || !note.isActive) continue;
			
			if (lastTime < currentTime)
			{
				if (note.time < lastTime) continue;
				if (note.time >= lastTime && note.time < currentTime)	notes.Add(note);
			}
			else
			{
				if (note.time > lastTime) continue;
				if (note.time <= lastTime && note.time > currentTime)	notes.Add(note);
			}
		}
		
		// Consecutive calls therefore cover adjacent windows: lastTime 2 then currentTime 3
		// returns notes at 2.0 and 2.5 but not 3.0, which the next forward call picks up.
		lastTime = currentTime;
		return notes;
	}
	
	/// <summary>
	/// Counts notes not flagged deleted, whether active or not.
	/// </summary>
	public int getValidNoteCount()
	{
		int notecount = 0;
		
		foreach (Note note in noteArray)
			if (!note.isDeleted)
				notecount++;
		
		return notecount;
	}
	
	public int getIllegalNoteCount()
	{
		bool isTrue = true;
		
		int notecount = 0;
		
		foreach (Note note in noteArray)
			if (!note.isDeleted && note.isIllegal == isTrue)
				notecount++;
		
		return notecount;
	}
	
	public int getSharpNoteCount()
	{
		bool isTrue = true;
		
		int notecount = 0;
		
		foreach (Note note in noteArray)
			if (!note.isDeleted && note.isSharpNote == isTrue)
				notecount++;
		
		return notecount;
	}
	
	public List<Note> getNotesAfterTime(float testTime)
	{
		List<Note> notes = new List<Note>();
		
		for (int i = 0; i < noteArray.Count; i++) 
		{
			Note note = noteArray[i];
			// Strictly later times only; deleted and inactive notes are included.
			if (note.time <= testTime) continue;
			notes.Add(note);
		}
		
		return notes;
	}
	
	public List<Note> getNotesBetweenTimes(float startTime, float endTime)
	{
		bool isTrue = true;

		List<Note> notes = new List<Note>();
		
		// Reversed bounds are swapped; both ends are exclusive.
		if (startTime > endTime)
		{
			float temp = startTime;
			startTime = endTime;
			endTime = temp;
		}
		
		for (int i = 0; i < noteArray.Count; i++) 
		{
			Note note = noteArray[i];
			if (note.isDeleted == isTrue) continue;
			if (!note.isActive) continue;
			if (note.time <= startTime) continue;
			if (note.time >= endTime) continue;
			notes.Add(note);
		}
		
		return notes;
	}
	
	public List<Note> getNotesBetweenTimesAndPitch(float startTime, float endTime, int pitch)
	{
		bool isTrue = true;

		List<Note> notes = new List<Note>();
		
		if (startTime > endTime)
		{
			float temp = startTime;
			startTime = endTime;
			endTime = temp;
		}
		
		for (int i = 0; i < noteArray.Count; i++) 
		{
			Note note = noteArray[i];
			if (note.isDeleted == isTrue) continue;
			if (!note.isActive) continue;
			// Sharps are folded onto the natural below them for the current strip size, so a
			// natural pitch also matches its sharp.
			if (sharpTranslate(note.pitch, TouchManager.currentStripSize) != pitch) continue;
			if (note.time <= startTime) continue;
			if (note.time >= endTime) continue;
			notes.Add(note);
		}
		
		return notes;
	}
	
	public List<int> getNotesBetweenTimesAsInt(float startTime, float endTime)
	{
		bool isTrue = true;

		List<int> notes = new List<int>();
		
		if (startTime > endTime)
		{
			float temp = startTime;
			startTime = endTime;
			endTime = temp;
		}
		
		for (int i = 0; i < noteArray.Count; i++) 
		{
			Note note = noteArray[i];
			if (note.isDeleted == isTrue) continue;
			if (!note.isActive) continue;
			// Filters on temptime rather than time and returns temppitch unless it holds -1, in
			// which case the stored pitch is used.
			if (note.temptime <= startTime) continue;
			if (note.temptime >= endTime) continue;
			if (note.temppitch == -1)
				notes.Add(note.pitch);
			else
				notes.Add(note.temppitch);
		}
		
		return notes;
	}
	
	/// <summary>
	/// For sizes 15 and 20, each listed pitch maps to the pitch one below it, so 13 gives 12. Size
	/// 20 also clamps out-of-range input to 0..33, while size 30 and any other size return the
	/// input unchanged.
	/// </summary>
	public int sharpTranslate(int tempPitch, int stripSize)
	{
		int size = stripSize;
		switch(size)
		{
			case 15:
			{
				switch(tempPitch)
				{
					case  1: tempPitch = 0; break;
					case  3: tempPitch = 2; break;
					case  6: tempPitch = 5; break;
					case  8: tempPitch = 7; break;
					case 10: tempPitch = 9; break;
					case 13: tempPitch = 12; break;
					case 15: tempPitch = 14; break;
					case 18: tempPitch = 17; break;
					case 20: tempPitch = 19; break;
					case 22: tempPitch = 21; break;
					case 25: tempPitch = 24; break;
					case 27: tempPitch = 26; break;
					case 30: tempPitch = 29; break;
					case 32: tempPitch = 31; break;
					case 34: tempPitch = 33; break;
				}
				break;
			}
			case 20:
			{
				if (tempPitch > 34) tempPitch = 33;
				else if (tempPitch < 0) tempPitch = 0;
				else 
				{
					switch(tempPitch)
					{
						case  1: tempPitch = 0; break;
						case  3: tempPitch = 2; break;
						case  6: tempPitch = 5; break;
						case  8: tempPitch = 7; break;
						case 10: tempPitch = 9; break;
						case 13: tempPitch = 12; break;
						case 15: tempPitch = 14; break;
						case 18: tempPitch = 17; break;
						case 20: tempPitch = 19; break;
						case 22: tempPitch = 21; break;
						case 25: tempPitch = 24; break;
						case 27: tempPitch = 26; break;
						case 30: tempPitch = 29; break;
						case 32: tempPitch = 31; break;
						case 34: tempPitch = 33; break;
					}
				}
				break;
			}
			case 30:
			{
				break;
			}
		}
		return tempPitch;
	}
	
	/// <summary>
	/// Appends the slot's notes to whatever noteArray already holds and returns true only when the
	/// slot's SaveDirty key is 1. PlaybackSpeed and noteTextureIndex are single keys shared by all
	/// slots.
	/// </summary>
	public bool LoadStripFromPrefs(int index)
	{
		float maxLength = 46.5f;
		string indexStr = index.ToString();

		// The version is kept per slot; a slot without one takes the shared key that earlier
		// saves wrote for every slot.
		float loadedFileVersion = PlayerPrefs.GetFloat("FileVersion_" + indexStr, PlayerPrefs.GetFloat("FileVersion", 0));
		this.beatsPerMinute = PlayerPrefs.GetFloat("PlaybackSpeed", 1);
		this.noteTextureIndex = PlayerPrefs.GetInt("noteTextureIndex", 0);
		this.stripSize = PlayerPrefs.GetInt("stripSize_" + indexStr, 15);
		int defaultLength = 26;
		// Strips larger than 15 default to length 46, the int conversion of 46.5.
		if (this.stripSize > 15) defaultLength = (int)maxLength;
		this.stripLength = PlayerPrefs.GetFloat("stripLength_" + indexStr, defaultLength);
		this.name = PlayerPrefs.GetString("StripName_" + indexStr, string.Empty);
		this.credits = PlayerPrefs.GetString("StripAuthor_" + indexStr, string.Empty);
		this.contact = PlayerPrefs.GetString("StripContact_" + indexStr, string.Empty);
		this.info = PlayerPrefs.GetString("StripInfo_" + indexStr, string.Empty);
		int isSaveDirty = PlayerPrefs.GetInt("SaveDirty_" + indexStr, 0);
		int noteCount = PlayerPrefs.GetInt("NoteCount_" + indexStr, 0);
		this.doLoopPublish = PlayerPrefs.GetInt("doLoopPublish_" + indexStr, 1);
		this.allowEditingPublish = PlayerPrefs.GetInt("allowEditingPublish_" + indexStr, 0);
		this.autoPlayPublish = PlayerPrefs.GetInt("autoPlayPublish_" + indexStr, 1);

		int noteIndex = 0;
		for (int k = 0; k < noteCount; k++)
		{
			Note note = new Note();
			note.pitch = PlayerPrefs.GetInt("pitch" + k.ToString() + "_" + indexStr, 0);
			// Saves older than version 1 use a compact pitch numbering, remapped here: 1 becomes
			// 2, 4 becomes 7, 14 becomes 24, and 0 or values above 14 stay as they are.
			if (loadedFileVersion < 1) {
				switch(note.pitch)
				{
					case 1: note.pitch = 2; break;
					case 2: note.pitch = 4; break;
					case 3: note.pitch = 5; break;
					case 4: note.pitch = 7; break;
					case 5: note.pitch = 9; break;
					case 6: note.pitch = 11; break;
					case 7: note.pitch = 12; break;
					case 8: note.pitch = 14; break;
					case 9: note.pitch = 16; break;
					case 10: note.pitch = 17; break;
					case 11: note.pitch = 19; break;
					case 12: note.pitch = 21; break;
					case 13: note.pitch = 23; break;
					case 14: note.pitch = 24; break;
				}
			}
			note.time = PlayerPrefs.GetFloat("time"+k.ToString()+"_"+indexStr, 0);
			note.temptime = note.time;
			// Flags are stored as floats, and any nonzero value reads as true.
			if (PlayerPrefs.GetFloat("isSelected"+k.ToString()+"_"+indexStr, 0) == 0)
				note.isSelected = false;
			else
				note.isSelected = true;
			
			if (PlayerPrefs.GetFloat("isActive"+k.ToString()+"_"+indexStr, 0) == 0)
				note.isActive = false;
			else
				note.isActive = true;
			
			if (PlayerPrefs.GetFloat("isIllegal"+k.ToString()+"_"+indexStr, 0) == 0)
				note.isIllegal = false;
			else
				note.isIllegal = true;
			
			addNote(note);
		}
		return (isSaveDirty == 1) ? true : false;
	}
	
	public void SaveStripToPrefs(int  index, bool saveFlagDirty)
	{
		bool isTrue = true;
		string indexStr = index.ToString();
		
		// Writing version 1 tells later loads to skip the old pitch remap.
		PlayerPrefs.SetFloat("FileVersion_"+indexStr, 1);
		PlayerPrefs.SetFloat("PlaybackSpeed", beatsPerMinute);
		PlayerPrefs.SetInt("noteTextureIndex", this.noteTextureIndex);
		PlayerPrefs.SetInt("stripSize_"+indexStr, this.stripSize);
		PlayerPrefs.SetFloat("stripLength_"+indexStr, stripLength);
		
		PlayerPrefs.SetString("StripName_"+indexStr, this.name);
		PlayerPrefs.SetString("StripAuthor_"+indexStr, this.credits);
		PlayerPrefs.SetString("StripContact_"+indexStr, this.contact);
		PlayerPrefs.SetString("StripInfo_"+indexStr, this.info);

		if (saveFlagDirty == true)
			PlayerPrefs.SetInt("SaveDirty_"+indexStr, 1);
		else
			PlayerPrefs.SetInt("SaveDirty_"+indexStr, 0);

		// Only non-deleted notes are counted and written, so NoteCount matches the number of note
		// keys written below.
		int len = 0;
		foreach (Note note in this.noteArray)
			if (!note.isDeleted) len++;

		PlayerPrefs.SetInt("NoteCount_"+indexStr, len);
		PlayerPrefs.SetInt("doLoopPublish_"+indexStr, doLoopPublish);
		PlayerPrefs.SetInt("allowEditingPublish_"+indexStr, allowEditingPublish);
		PlayerPrefs.SetInt("autoPlayPublish_"+indexStr, autoPlayPublish);

		int noteIndex = 0;
		int noteTotal = 0;
		foreach (Note note in noteArray)
		{
			noteTotal++;
			if (note.isDeleted == isTrue) continue;
			// noteIndex advances only for kept notes, so saved keys run contiguously from 0 even
			// when deleted notes sit between them in the list.
			PlayerPrefs.SetInt("pitch"+noteIndex.ToString()+"_"+indexStr, note.pitch);
			PlayerPrefs.SetFloat("time"+noteIndex.ToString()+"_"+indexStr, note.time);

			// Selection is never persisted; every note loads unselected.
			PlayerPrefs.SetFloat("isSelected"+noteIndex.ToString()+"_"+indexStr, 0);
			if (note.isActive == isTrue)
				PlayerPrefs.SetFloat("isActive"+noteIndex.ToString()+"_"+indexStr, 1);
			else
				PlayerPrefs.SetFloat("isActive"+noteIndex.ToString()+"_"+indexStr, 0);
				
			if (note.isIllegal == isTrue)
				PlayerPrefs.SetFloat("isIllegal"+noteIndex.ToString()+"_"+indexStr, 1);
			else
				PlayerPrefs.SetFloat("isIllegal"+noteIndex.ToString()+"_"+indexStr, 0);
			
			noteIndex++;
		}
	}
}
