/*
 * Saves, loads and deletes composition strips as one key=value pair per line in a per-user folder,
 * parses the same format from bundled text assets and web downloads, and mixes queued notes into
 * the audio buffer. Loaders fill one Strip slot in currentStrips, adding each note when the next
 * p= line starts. For the slots they display, they then rebuild layout and display nodes and reset
 * undo, redo and the dirty flag. Notes reach the mixer through addNoteToPlay or
 * addNoteToPlayByPitch, which append to three parallel lists under currentlyPlayingLock;
 * OnAudioFilterRead reads and retires them on the audio thread once MakeAudioStart has built one
 * sample holder per clip and set isGoodToGo. The nested generator classes are coroutine
 * enumerators stepped by Unity: timeline playback polls the playhead each frame, and the upload
 * and download ones yield a database coroutine and act on databaseAccess.returnValue when it
 * completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Writes the strip-level header lines, then a NoteCount line and six lines per live note (p,
    /// t, v, s, a, i), which are the keys the loaders in this class read back. The name is used as
    /// given: unlike DeleteFile and LoadStripFromFile, no .mbc is appended, so callers supply any
    /// extension themselves (the upload path passes UploadTempFile.bytes).
    /// </summary>
    public virtual void SaveStripToFile(string filename, bool isForUpload)
    {
        bool isTrue = true;
        string folder = string.Empty;
        // The same folder choice appears in DeleteFile, LoadStripFromFile and the upload
        // generator; all four must agree, or a file saved here won't be found by the others.
        if (touchManager.isMacStore)
        {
            folder = Application.persistentDataPath + "/";
        }
        else
        {
            folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        }
        // Creating the folder on first use lets the StreamWriter open a path inside it; with the
        // folder missing, opening the writer would throw DirectoryNotFoundException.
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        string path = folder + filename;
        // Creates the file or overwrites an existing one; closed on leaving, after an exception too.
        using StreamWriter streamWriter = new StreamWriter(path);
        // FileVersion is written first so a loader knows the version before any p= line; pitches
        // read while no version of at least 1.0 has been seen are remapped on load.
        streamWriter.WriteLine("FileVersion=1.0");
        streamWriter.WriteLine("PlaybackSpeed=" + currentStrip.beatsPerMinute);
        streamWriter.WriteLine("noteTextureIndex=" + currentStrip.noteTextureIndex);
        streamWriter.WriteLine("StripName=" + currentStrip.name);
        streamWriter.WriteLine("StripCredits=" + currentStrip.credits);
        streamWriter.WriteLine("StripContact=" + currentStrip.contact);
        // Only the info text is URL-escaped, which keeps its newlines and '=' signs from breaking
        // the one-key-per-line format; the loaders reverse it with UnEscapeURL. Name, credits and
        // contact are written raw, so on load only their text between the first and any second '='
        // is kept.
        streamWriter.WriteLine("StripInfo=" + WWW.EscapeURL(currentStrip.info));
        streamWriter.WriteLine("DoLoopPublish=" + currentStrip.doLoopPublish);
        streamWriter.WriteLine("AllowEditingPublish=" + currentStrip.allowEditingPublish);
        streamWriter.WriteLine("AutoPlayPublish=" + currentStrip.autoPlayPublish);
        streamWriter.WriteLine("stripSize=" + currentStrip.stripSize);
        streamWriter.WriteLine("stripLength=" + currentStrip.stripLength);
        // Deleted notes stay in noteArray with isDeleted set, so they are counted out here and
        // skipped below. The loaders in this class build notes from p= lines and never read the
        // NoteCount key.
        int noteCount = 0;

        foreach (Note item in currentStrip.noteArray)
        {
            if (!item.isDeleted)
            {
                noteCount++;
            }
        }
        streamWriter.WriteLine("NoteCount=" + noteCount);
        int notesWritten = 0;

        foreach (Note note in currentStrip.noteArray)
        {
            if (note.isDeleted == isTrue)
            {
                continue;
            }
            // For uploads with allowNonMusicBoxNotes at 0, the pitch goes through noSharps with
            // the current strip size, so the uploaded file can differ from the strip in memory;
            // local saves keep the raw pitch.
            if (isForUpload && TouchManager.allowNonMusicBoxNotes == 0)
            {
                streamWriter.WriteLine("p=" + noSharps(note.pitch, TouchManager.currentStripSize));
            }
            else
            {
                streamWriter.WriteLine("p=" + note.pitch);
            }
            // Times are written with four decimals, so a time of 1.23456 is stored as 1.2346 and
            // reloads rounded.
            streamWriter.WriteLine("t=" + note.time.ToString("0.0000"));
            streamWriter.WriteLine("v=" + note.volume);
            // The selection flag is always written as 0, so a selection doesn't survive a save and
            // reload.
            streamWriter.WriteLine("s=0");
            if (note.isActive == isTrue)
            {
                streamWriter.WriteLine("a=1");
            }
            else
            {
                streamWriter.WriteLine("a=0");
            }
            if (note.isIllegal == isTrue)
            {
                streamWriter.WriteLine("i=1");
            }
            else
            {
                streamWriter.WriteLine("i=0");
            }
            notesWritten++;
        }
        streamWriter.Close();
        // Clearing saveFlagDirty marks the strip as saved; this also happens when
        // UploadStripGenerator writes its temporary upload file.
        saveFlagDirty = false;
    }

    /// <summary>
    /// Word-wraps inputString for a TextMesh by trying each word on the current line, measuring the
    /// mesh's rendered width, and starting a new line when that width passes allowedWidth. Each
    /// stored word keeps a trailing space, and every line, the last included, ends with "\n"; null
    /// or empty input gives an empty string. The mesh is left holding the last candidate line as
    /// its text.
    /// </summary>
    public virtual string buildMessageTextOfCorrectWidth(
        string inputString,
        TextMesh testMeshComponent,
        float allowedWidth)
    {
        UnityScript.Lang.Array lines;
        string[] splitWords;
        string line;
        string candidateLine;
        string storedLine;
        string result;
        if (!string.IsNullOrEmpty(inputString))
        {
            lines = new UnityScript.Lang.Array();
            splitWords = inputString.Split(new char[1] { ' ' });
            line = string.Empty;
            candidateLine = string.Empty;
            int wordIndex = 0;
            string[] words = splitWords;
            int wordCount = words.Length;
            for (; wordIndex < wordCount; wordIndex++)
            {
                // The candidate is measured without the trailing space the stored line gets.
                // Example with allowedWidth 10: line "aa bb " plus "cc" gives "aa bb cc"; if that
                // renders wider than 10, "aa bb " is stored and "cc " starts the next line.
                candidateLine = line + words[wordIndex];
                testMeshComponent.text = candidateLine;
                // If the very first word is already too wide, the empty starting line is stored,
                // so the result begins with a blank line. A word wider than allowedWidth is never
                // broken; it ends up on a line of its own.
                if (testMeshComponent.renderer.bounds.size.x > allowedWidth)
                {
                    lines.Add(line);
                    line = words[wordIndex] + " ";
                }
                else
                {
                    line = line + words[wordIndex] + " ";
                }
            }
            // The last partial line is stored after the loop, so a one-word input "hi" gives "hi
            // \n".
            lines.Add(line);
            line = string.Empty;

            foreach (object item in lines)
            {
                storedLine = (string)item;
                line = line + storedLine + "\n";
            }
            result = line;
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Both web loaders return coroutines for StartCoroutine: a link is loaded by LoadStripFromURL,
    /// a bare key by LoadStripFromWebGenerator.
    /// </summary>
    public virtual IEnumerator LoadStripFromWebKey(string inputURL)
    {
        return LoadStripFromURL(inputURL);
    }

    public virtual IEnumerator LoadStripFromWeb(string inputKey)
    {
        // Each call builds a new generator and enumerator, so the coroutine starts from its first
        // state with the key captured at call time.
        return new LoadStripFromWebGenerator(inputKey, this).GetEnumerator();
    }

    /// <summary>
    /// Splits the asset text on '\n' and hands the lines to LoadStripFromStringArray, so a bundled
    /// asset loads into slot 0 the same way a web download does.
    /// </summary>
    public virtual void LoadStripFromTextFile(TextAsset filer)
    {
        string[] fileInTextArray = filer.text.Split(new char[1] { '\n' });
        LoadStripFromStringArray(fileInTextArray);
        WasLoadedFromWeb = false;
        // The static AudioManager.stripLength is refreshed from getEndTimeRangeClamped after the
        // notes are in place; the strip's own stripLength field is a separate value read from the
        // file.
        AudioManager.stripLength = getEndTimeRangeClamped();
    }

    /// <summary>
    /// Parses key=value lines into slot 0 of currentStrips, replacing its notes; long and short key
    /// forms are both accepted, for example PlaybackSpeed or Speed, time or t. Unknown keys and
    /// blank lines are ignored. An exception, such as a bad number or a note field arriving before
    /// any p= line while note is still null, is logged and ends parsing, and the note being built
    /// at that point is not added.
    /// </summary>
    public virtual void LoadStripFromStringArray(string[] fileInTextArray)
    {
        // Defaults are set before parsing so a missing key leaves a known value: beatsPerMinute 1,
        // size 15, and a length of 0 that is replaced after the loop.
        Strip strip = currentStrips[0];
        strip.beatsPerMinute = 1f;
        clearStripNow(strip);
        strip.stripSize = 15;
        strip.stripLength = 0;
        try
        {
            int lineIndex = 0;
            Note note = null;
            int notesRead = 0;
            float fileVersion = 0f;
            string[] lines = fileInTextArray;
            int lineCount = lines.Length;
            for (; lineIndex < lineCount; lineIndex++)
            {
                // The line is split on every '=' but only keyValue[1] is read, so text after a
                // second '=' in a value is dropped. A line with no '=' gives one element and
                // matches no key, unless it is a bare key such as "p", which throws on keyValue[1]
                // and ends parsing.
                string[] keyValue = lines[lineIndex].Split(new char[1] { '=' });
                // A p= line starts a new note: the note built from the earlier lines is added to
                // the strip first, and the t, v, s, i and a lines that follow fill in the new one.
                // Every note field must therefore come after its own p= line.
                if (keyValue[0] == "pitch" || keyValue[0] == "p")
                {
                    if (notesRead > 0)
                    {
                        strip.addNote(note);
                    }
                    note = new Note();
                    notesRead++;
                    note.pitch = int.Parse(keyValue[1]);
                    // While no FileVersion or FVersion of at least 1.0 has been read, pitches 1 to
                    // 14 are remapped once by this chain; for example, p=3 becomes 5 and p=14
                    // becomes 24, and values outside 1 to 14 are kept. The chain stops at the
                    // first match, so 1 becomes 2 and is not then mapped on to 4.
                    if (!(fileVersion >= 1f))
                    {
                        if (note.pitch == 1)
                        {
                            note.pitch = 2;
                        }
                        else if (note.pitch == 2)
                        {
                            note.pitch = 4;
                        }
                        else if (note.pitch == 3)
                        {
                            note.pitch = 5;
                        }
                        else if (note.pitch == 4)
                        {
                            note.pitch = 7;
                        }
                        else if (note.pitch == 5)
                        {
                            note.pitch = 9;
                        }
                        else if (note.pitch == 6)
                        {
                            note.pitch = 11;
                        }
                        else if (note.pitch == 7)
                        {
                            note.pitch = 12;
                        }
                        else if (note.pitch == 8)
                        {
                            note.pitch = 14;
                        }
                        else if (note.pitch == 9)
                        {
                            note.pitch = 16;
                        }
                        else if (note.pitch == 10)
                        {
                            note.pitch = 17;
                        }
                        else if (note.pitch == 11)
                        {
                            note.pitch = 19;
                        }
                        else if (note.pitch == 12)
                        {
                            note.pitch = 21;
                        }
                        else if (note.pitch == 13)
                        {
                            note.pitch = 23;
                        }
                        else if (note.pitch == 14)
                        {
                            note.pitch = 24;
                        }
                    }
                }
                // The version only affects the p= lines that follow it, which is why
                // SaveStripToFile writes it first.
                if (keyValue[0] == "FileVersion" || keyValue[0] == "FVersion")
                {
                    fileVersion = float.Parse(keyValue[1]);
                }
                if (keyValue[0] == "DoLoopPublish")
                {
                    strip.doLoopPublish = int.Parse(keyValue[1]);
                }
                if (keyValue[0] == "AllowEditingPublish")
                {
                    strip.allowEditingPublish = int.Parse(keyValue[1]);
                }
                if (keyValue[0] == "AutoPlayPublish")
                {
                    strip.autoPlayPublish = int.Parse(keyValue[1]);
                }
                if (keyValue[0] == "PlaybackSpeed" || keyValue[0] == "Speed")
                {
                    strip.beatsPerMinute = float.Parse(keyValue[1]);
                }
                if (keyValue[0] == "noteTextureIndex" || keyValue[0] == "TexInd")
                {
                    strip.noteTextureIndex = int.Parse(keyValue[1]);
                }
                if (keyValue[0] == "stripSize")
                {
                    strip.stripSize = int.Parse(keyValue[1]);
                }
                if (keyValue[0] == "stripLength")
                {
                    strip.stripLength = float.Parse(keyValue[1]);
                }
                if (keyValue[0] == "time" || keyValue[0] == "t")
                {
                    // temptime is seeded with the loaded time, so both start out equal.
                    note.time = float.Parse(keyValue[1]);
                    note.temptime = note.time;
                }
                if (keyValue[0] == "volume" || keyValue[0] == "v")
                {
                    note.volume = float.Parse(keyValue[1]);
                }
                if (keyValue[0] == "isSelected" || keyValue[0] == "s")
                {
                    // Only the exact text "1" sets the flag; "0", any other text, or a trailing
                    // character such as '\r' clears it.
                    if (keyValue[1] == "1")
                    {
                        note.isSelected = true;
                    }
                    else
                    {
                        note.isSelected = false;
                    }
                }
                if (keyValue[0] == "isIllegal" || keyValue[0] == "i")
                {
                    if (keyValue[1] == "1")
                    {
                        note.isIllegal = true;
                    }
                    else
                    {
                        note.isIllegal = false;
                    }
                }
                if (keyValue[0] == "isActive" || keyValue[0] == "a")
                {
                    if (keyValue[1] == "1")
                    {
                        note.isActive = true;
                    }
                    else
                    {
                        note.isActive = false;
                    }
                }
                if (keyValue[0] == "StripName")
                {
                    strip.name = keyValue[1];
                }
                // StripAuthor is accepted as well as StripCredits, and both fill credits; if both
                // keys appear, the later line wins.
                if (keyValue[0] == "StripAuthor" || keyValue[0] == "StripCredits")
                {
                    strip.credits = keyValue[1];
                }
                if (keyValue[0] == "StripContact")
                {
                    strip.contact = keyValue[1];
                }
                if (keyValue[0] == "StripInfo")
                {
                    // Info is unescaped to undo the EscapeURL applied by SaveStripToFile; name,
                    // credits and contact are taken exactly as written.
                    strip.info = WWW.UnEscapeURL(keyValue[1]);
                }
            }
            TouchManager.currentStripSize = strip.stripSize;
            // A stripLength still at 0 means the data gave none, so a default is picked from the
            // size: 26 for size 15 and 46.5 for any other size. For example, stripSize=30 with no
            // stripLength line gets 46.5.
            if (strip.stripLength == 0)
            {
                if (strip.stripSize == 15)
                {
                    strip.stripLength = 26;
                }
                else
                {
                    strip.stripLength = 46.5f;
                }
            }
            stripBlockCount = strip.stripLength;
            // The last note has no following p= line to add it, so it is added here; with no notes
            // at all, note stays null and nothing is added.
            if (note != null)
            {
                strip.addNote(note);
            }
        }
        catch (Exception ex)
        {
            // After a caught exception, the size and length steps above are skipped, so
            // stripLength may stay at 0 and stripBlockCount keeps its previous value; the steps
            // below still run.
            Debug.Log(ex.Message);
        }
        // Layout and display nodes for slot 0 are rebuilt whether or not parsing succeeded. The
        // undo and redo stacks are emptied so an undo can't reach back into the strip that was
        // replaced, and saveFlagDirty is cleared because the strip now matches its source.
        TouchManager.currentStripSize = currentStrip.stripSize;
        touchManager.setLayoutStripSize(false, false);
        buildDisplayNodesFromStrip(strip, 0);
        updateStripInfo();
        undoStack.Clear();
        redoStack.Clear();
        saveFlagDirty = false;
    }

    /// <summary>
    /// Deletes name.mbc from the same folder SaveStripToFile uses. File.Delete does nothing when
    /// the file is absent, and a missing folder is created first, so a delete on a new install
    /// leaves an empty folder behind.
    /// </summary>
    public virtual void DeleteFile(string filename)
    {
        string folder = string.Empty;
        if (touchManager.isMacStore)
        {
            folder = Application.persistentDataPath + "/";
        }
        else
        {
            folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        }
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.Delete(folder + filename + ".mbc");
    }

    /// <summary>
    /// Loads name.mbc into currentStrips[whichStrip], with -1 taken as slot 2. Slots 0 and 1 get
    /// their layout and display rebuilt, while slots 2 and -1 are filled as data only. Unlike
    /// LoadStripFromStringArray, header keys match only in their long form (FileVersion,
    /// PlaybackSpeed, noteTextureIndex), while note keys still accept both forms.
    /// </summary>
    public virtual void LoadStripFromFile(string filename, int whichStrip)
    {
        bool isTrue = true;
        string folder = string.Empty;
        if (touchManager.isMacStore)
        {
            folder = Application.persistentDataPath + "/";
        }
        else
        {
            folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        }
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        string path = folder + filename + ".mbc";
        Strip strip = null;
        if (whichStrip == -1)
        {
            strip = currentStrips[2];
        }
        else
        {
            strip = currentStrips[whichStrip];
        }
        // These fields are reset even when the file doesn't exist, but the notes are cleared only
        // when it does. A missing file therefore leaves the old notes under an emptied name with
        // beatsPerMinute 1.
        strip.stripSize = 15;
        strip.name = string.Empty;
        strip.credits = string.Empty;
        strip.contact = string.Empty;
        strip.info = string.Empty;
        strip.stripLength = 0;
        bool fileExists = File.Exists(path);
        strip.beatsPerMinute = 1f;
        if (fileExists == isTrue)
        {
            clearStripNow(strip);
            try
            {
                // The reader is closed when the try block is left, after an exception too.
                using StreamReader streamReader = new StreamReader(path);
                // ReadLine strips "\n", "\r" or "\r\n" endings, so flag values compare as exactly
                // "1", and it returns null at end of file, which ends the loop.
                string line = streamReader.ReadLine();
                Note note = null;
                int notesRead = 0;
                float fileVersion = 0f;
                while (line != null)
                {
                    string[] keyValue = line.Split(new char[1] { '=' });
                    if (keyValue[0] == "pitch" || keyValue[0] == "p")
                    {
                        if (notesRead > 0)
                        {
                            strip.addNote(note);
                        }
                        note = new Note();
                        notesRead++;
                        note.pitch = int.Parse(keyValue[1]);
                        // This is the same remap as in LoadStripFromStringArray, triggered only by
                        // a FileVersion line read earlier in this file.
                        if (!(fileVersion >= 1f))
                        {
                            if (note.pitch == 1)
                            {
                                note.pitch = 2;
                            }
                            else if (note.pitch == 2)
                            {
                                note.pitch = 4;
                            }
                            else if (note.pitch == 3)
                            {
                                note.pitch = 5;
                            }
                            else if (note.pitch == 4)
                            {
                                note.pitch = 7;
                            }
                            else if (note.pitch == 5)
                            {
                                note.pitch = 9;
                            }
                            else if (note.pitch == 6)
                            {
                                note.pitch = 11;
                            }
                            else if (note.pitch == 7)
                            {
                                note.pitch = 12;
                            }
                            else if (note.pitch == 8)
                            {
                                note.pitch = 14;
                            }
                            else if (note.pitch == 9)
                            {
                                note.pitch = 16;
                            }
                            else if (note.pitch == 10)
                            {
                                note.pitch = 17;
                            }
                            else if (note.pitch == 11)
                            {
                                note.pitch = 19;
                            }
                            else if (note.pitch == 12)
                            {
                                note.pitch = 21;
                            }
                            else if (note.pitch == 13)
                            {
                                note.pitch = 23;
                            }
                            else if (note.pitch == 14)
                            {
                                note.pitch = 24;
                            }
                        }
                    }
                    if (keyValue[0] == "FileVersion")
                    {
                        fileVersion = float.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "DoLoopPublish")
                    {
                        strip.doLoopPublish = int.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "AllowEditingPublish")
                    {
                        strip.allowEditingPublish = int.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "AutoPlayPublish")
                    {
                        strip.autoPlayPublish = int.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "PlaybackSpeed")
                    {
                        strip.beatsPerMinute = float.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "noteTextureIndex")
                    {
                        strip.noteTextureIndex = int.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "stripSize")
                    {
                        strip.stripSize = int.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "stripLength")
                    {
                        strip.stripLength = float.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "time" || keyValue[0] == "t")
                    {
                        note.time = float.Parse(keyValue[1]);
                        note.temptime = note.time;
                    }
                    if (keyValue[0] == "volume" || keyValue[0] == "v")
                    {
                        note.volume = float.Parse(keyValue[1]);
                    }
                    if (keyValue[0] == "isSelected" || keyValue[0] == "s")
                    {
                        if (keyValue[1] == "1")
                        {
                            note.isSelected = true;
                        }
                        else
                        {
                            note.isSelected = false;
                        }
                    }
                    if (keyValue[0] == "isIllegal" || keyValue[0] == "i")
                    {
                        if (keyValue[1] == "1")
                        {
                            note.isIllegal = true;
                        }
                        else
                        {
                            note.isIllegal = false;
                        }
                    }
                    if (keyValue[0] == "isActive" || keyValue[0] == "a")
                    {
                        if (keyValue[1] == "1")
                        {
                            note.isActive = true;
                        }
                        else
                        {
                            note.isActive = false;
                        }
                    }
                    if (keyValue[0] == "StripName")
                    {
                        strip.name = keyValue[1];
                    }
                    if (keyValue[0] == "StripAuthor" || keyValue[0] == "StripCredits")
                    {
                        strip.credits = keyValue[1];
                    }
                    if (keyValue[0] == "StripContact")
                    {
                        strip.contact = keyValue[1];
                    }
                    if (keyValue[0] == "StripInfo")
                    {
                        strip.info = WWW.UnEscapeURL(keyValue[1]);
                    }
                    line = streamReader.ReadLine();
                }
                // As in the string-array loader, the final note has no later p= line to add it, so
                // it is added once reading ends.
                if (note != null)
                {
                    strip.addNote(note);
                }
                streamReader.Close();
            }
            catch (Exception ex)
            {
                // On an exception, the note in progress is not added and later lines are not read,
                // but the length default, the slot-specific rebuild and the resets below still
                // run.
                Debug.Log(ex.Message);
            }
            // Only a load into slot 0 sets TouchManager.currentStripSize; loads into other slots
            // leave the global size as it was.
            if (whichStrip == 0)
            {
                TouchManager.currentStripSize = strip.stripSize;
            }
            if (strip.stripLength == 0)
            {
                if (strip.stripSize == 15)
                {
                    strip.stripLength = 26;
                }
                else
                {
                    strip.stripLength = 46.5f;
                }
            }
            // stripBlockCount follows whichever slot was loaded last, slot 2 included.
            stripBlockCount = strip.stripLength;
            // Slots 0 and 1 differ only in the second argument passed to setLayoutStripSize, false
            // for slot 0 and true for slot 1.
            if (whichStrip == 0)
            {
                touchManager.setLayoutStripSize(false, false);
                updateStripInfo();
            }
            if (whichStrip == 1)
            {
                touchManager.setLayoutStripSize(false, true);
                updateStripInfo();
            }
            // Slots -1 and 2 get no display nodes; any other index, 0 and 1 included, is built
            // under its own slot number.
            if (whichStrip != -1 && whichStrip != 2)
            {
                buildDisplayNodesFromStrip(strip, whichStrip);
            }
        }
        // For slot 0 these resets run even when the file was not found, so a failed load still
        // empties undo and redo. GC.Collect requests a full collection right away.
        if (whichStrip == 0)
        {
            undoStack.Clear();
            redoStack.Clear();
            saveFlagDirty = false;
            global::System.GC.Collect();
        }
        // The web flag and the static length are updated for every slot, including loads into
        // slots 1 and 2.
        WasLoadedFromWeb = false;
        AudioManager.stripLength = getEndTimeRangeClamped();
    }

    /// <summary>
    /// Queues a voice for the mixer by appending the pitch, a read position of 0 and a remove flag
    /// of 0 together under currentlyPlayingLock, so the three lists stay the same length and index
    /// i names the same voice in each. When the count passes playNoteLimit, the oldest entries are
    /// flagged; OnAudioFilterRead fades them within one buffer and retires them.
    /// </summary>
    public virtual void addNoteToPlay(Note note)
    {
        lock (currentlyPlayingLock)
        {
            currentlyPlayingNotes.Add(note.pitch);
            currentlyPlayingNotesIncr.Add(0f);
            currentlyPlayingRemoveFlag.Add(0);
            // Example: with playNoteLimit 8 and a ninth voice added, excess is 1 and only voice 0
            // is flagged; the low indexes are the oldest voices because new ones are appended at
            // the end.
            if (currentlyPlayingNotes.Count > playNoteLimit)
            {
                int excess = currentlyPlayingNotes.Count - playNoteLimit;
                for (int i = 0; i < excess; i++)
                {
                    currentlyPlayingRemoveFlag[i] = 1;
                }
            }
        }
    }

    /// <summary>
    /// Does the same job as addNoteToPlay but takes a bare pitch; timeline playback uses it so
    /// noSharps can be applied to the pitch first.
    /// </summary>
    public virtual void addNoteToPlayByPitch(int pitch)
    {
        lock (currentlyPlayingLock)
        {
            currentlyPlayingNotes.Add(pitch);
            currentlyPlayingNotesIncr.Add(0f);
            currentlyPlayingRemoveFlag.Add(0);
            if (currentlyPlayingNotes.Count > playNoteLimit)
            {
                int excess = currentlyPlayingNotes.Count - playNoteLimit;
                for (int i = 0; i < excess; i++)
                {
                    currentlyPlayingRemoveFlag[i] = 1;
                }
            }
        }
    }

    /// <summary>
    /// Removes voices marked -1 from all three lists at the same index, keeping them aligned.
    /// Walking from the end means RemoveAt never shifts an entry that is still to be visited. It
    /// takes no lock itself; OnAudioFilterRead calls it while holding currentlyPlayingLock.
    /// </summary>
    public virtual void cleanupFinishedNotes()
    {
        int i = 0;
        i = currentlyPlayingNotes.Count - 1;
        while (i > -1)
        {
            if (currentlyPlayingNotes[i] == -1)
            {
                currentlyPlayingNotes.RemoveAt(i);
                currentlyPlayingNotesIncr.RemoveAt(i);
                currentlyPlayingRemoveFlag.RemoveAt(i);
            }
            i--;
        }
    }

    /// <summary>
    /// Unity calls this on the audio thread with an interleaved sample buffer, and every live voice
    /// is mixed into data. Until MakeAudioStart sets isGoodToGo the buffer is returned untouched,
    /// and with no holders or no voices it is filled with zeros.
    /// </summary>
    public virtual void OnAudioFilterRead(float[] data, int channels)
    {
        if (!isGoodToGo)
        {
            return;
        }
        // Both length fields are refreshed on every call, since the fade below works over the
        // length of the current buffer.
        dataLength = data.Length;
        dataLengthDiv = dataLength;
        if (RuntimeServices.EqualityOperator(soundHolders, null) || currentlyPlayingNotes.Count == 0)
        {
            ims = 0;
            for (; ims < data.Length; ims++)
            {
                data[ims] = 0f;
            }
            return;
        }
        // The lock keeps main-thread calls to addNoteToPlay from changing the lists while they are
        // walked; voices marked -1 in the previous buffer are removed before mixing.
        lock (currentlyPlayingLock)
        {
            cleanupFinishedNotes();
            for (int i = 0; i < currentlyPlayingNotes.Count; i++)
            {
                if (currentlyPlayingNotes[i] <= -1)
                {
                    continue;
                }
                // The pitch is used directly as an index into soundHolders, which has one entry
                // per clip in aclips, so every queued pitch must be a valid clip index.
                numsamps = soundHolders[currentlyPlayingNotes[i]].numSamples;
                tempPitch = 1;
                srf = sampleRate;
                // incrFloat is how far the read position moves per output frame: a holder
                // frequency of 22050 with sampleRate 44100 gives 0.5, so each source sample spans
                // two frames.
                incrFloat = soundHolders[currentlyPlayingNotes[i]].frequency / srf;
                int sample;
                if (soundHolders[currentlyPlayingNotes[i]].doInterp)
                {
                    // The loop steps two floats at a time and copies the mixed value into both
                    // floats of each pair.
                    for (sample = 0; sample < dataLength; sample += 2)
                    {
                        if (i <= currentlyPlayingNotesIncr.Count - 1)
                        {
                            currentlyPlayingNotesIncr[i] += incrFloat;
                            if (currentlyPlayingRemoveFlag[i] == 1)
                            {
                                // A voice flagged by the note limit gets the factor 1 - sample /
                                // dataLengthDiv, which is 1 at the first frame, and the voice is
                                // retired once this buffer is done.
                                volume = 1f - sample / dataLengthDiv;
                            }
                            else
                            {
                                volume = 1f;
                            }
                            // Once the read position passes numsamps - 2, the voice is marked -1.
                            // Because the position only grows, later frames keep taking this
                            // branch and never index soundHolders with -1; cleanupFinishedNotes
                            // removes the voice on the next call.
                            if (currentlyPlayingNotesIncr[i] > numsamps - 2)
                            {
                                currentlyPlayingNotes[i] = -1;
                            }
                            else if (sample + 1 < dataLength)
                            {
                                // mixAudio adds half of the voice's sample to what is already in
                                // the buffer at this position.
                                data[sample] = mixAudio(data[sample], volume * soundHolders[currentlyPlayingNotes[i]].getLeftSampleInterp(currentlyPlayingNotesIncr[i], incrFloat, sample));
                                data[sample + 1] = data[sample];
                            }
                        }
                    }
                }
                else
                {
                    for (sample = 0; sample < dataLength; sample += 2)
                    {
                        currentlyPlayingNotesIncr[i] += incrFloat;
                        if (currentlyPlayingRemoveFlag[i] == 1)
                        {
                            volume = 1f - sample / dataLengthDiv;
                        }
                        else
                        {
                            volume = 1f;
                        }
                        if (currentlyPlayingNotesIncr[i] > numsamps - 2)
                        {
                            currentlyPlayingNotes[i] = -1;
                        }
                        else if (sample + 1 < dataLength)
                        {
                            data[sample] = mixAudio(data[sample], volume * soundHolders[currentlyPlayingNotes[i]].getLeftSample(currentlyPlayingNotesIncr[i], incrFloat, sample));
                            data[sample + 1] = data[sample];
                        }
                    }
                }
                // A flagged voice is retired after this one buffer even if its clip has not ended,
                // so a limit-driven removal never lasts longer than one buffer.
                if (currentlyPlayingRemoveFlag.Count > i)
                {
                    if (currentlyPlayingRemoveFlag[i] == 1)
                    {
                        currentlyPlayingNotes[i] = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds bufferB at half amplitude to bufferA and returns the sum as is; for example, 0.6 mixed
    /// into 0.8 gives 0.8 + 0.3 = 1.1.
    /// </summary>
    public virtual float mixAudio(float bufferA, float bufferB)
    {
        return bufferA + bufferB * 0.5f;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Coroutine that prepares the mixer: it reads the output sample rate, creates the three voice
    /// lists, and builds one SoundFileHolder per clip so soundHolders[pitch] matches aclips[pitch].
    /// isGoodToGo is set only after a 0.5 second wait, and OnAudioFilterRead leaves the buffer
    /// alone until then.
    /// </summary>
    public virtual IEnumerator MakeAudioStart()
    {
        sampleRate = AudioSettings.outputSampleRate;
        currentlyPlayingNotes = new List<int>();
        currentlyPlayingNotesIncr = new List<float>();
        currentlyPlayingRemoveFlag = new List<int>();
        numNodes = aclips.Length;
        incrementers = new float[numNodes];
        soundHolders = new SoundFileHolder[numNodes];
        ii = 0;
        for (; ii < numNodes; ii++)
        {
            SoundFileHolder soundFileHolder = new SoundFileHolder(aclips[ii]);
            soundHolders[ii] = soundFileHolder;
        }
        yield return new WaitForSeconds(0.5f);
        isGoodToGo = true;
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Coroutine that turns playhead movement into sound. Each step divides
    /// timeLine.localPosition.x by xoffsetval to get a time (x of 30 with xoffsetval 10 gives 3);
    /// when that differs from the last step, it asks the active strip for getDeltaNotes at that
    /// time and queues them. It yields null on every step and never finishes on its own, so it runs
    /// until the coroutine is stopped.
    /// </summary>
    [Serializable]
    internal sealed class TimelinePlaybackGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal AudioManager self_;

        public TimelinePlaybackGenerator(AudioManager self_)
        {
            this.self_ = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new Enumerator(self_);
        }

        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal float playheadTime;

            internal Strip currentStrip;

            internal List<Note> notesForNow;

            internal Note note;

            internal AudioManager self_;

            public Enumerator(AudioManager self_)
            {
                this.self_ = self_;
            }

            public override bool MoveNext()
            {
                bool isTrue = true;
                if (_state == 1)
                {
                    return false;
                }
                if (_state != 2)
                {
                    playheadTime = self_.timeLine.localPosition.x / self_.xoffsetval;
                    AudioManager.progressionValue = playheadTime;
                }
                playheadTime = self_.timeLine.localPosition.x / self_.xoffsetval;
                AudioManager.progressionValue = playheadTime;
                // Comparing with lastTestTime means a playhead standing still plays nothing;
                // lastTestTime is updated on every step, whether the playhead moved or not.
                if (self_.lastTestTime != playheadTime)
                {
                    currentStrip = self_.currentStrips[AudioManager.activeStripIndex];
                    notesForNow = currentStrip.getDeltaNotes(playheadTime);
                    // StartTimelineMove suppresses exactly one changed step: that step plays
                    // nothing and clears the flag, so the next movement plays normally.
                    if (!self_.StartTimelineMove)
                    {
                        // Nothing is played while miniStripMode is set and playwhilescrolling is
                        // 0, while MoveTimeline is set and playwhilescrubbing is 0, or when
                        // getDeltaNotes returned no notes.
                        if (!(TouchManager.playwhilescrolling == 0 && self_.touchManager.miniStripMode == isTrue)
                            && !(TouchManager.playwhilescrubbing == 0 && self_.touchManager.MoveTimeline == isTrue)
                            && notesForNow.Count > 0)
                        {
                            foreach (Note item in notesForNow)
                            {
                                note = item;
                                // The sound uses noSharps unless allowNonMusicBoxNotes is 1, while
                                // animateTine always gets the note's raw pitch and runs only while
                                // touchManager.isPlaying.
                                if (TouchManager.allowNonMusicBoxNotes == 1)
                                {
                                    self_.finalPitch = note.pitch;
                                }
                                else
                                {
                                    self_.finalPitch = self_.noSharps(note.pitch, TouchManager.currentStripSize);
                                }
                                self_.addNoteToPlayByPitch(self_.finalPitch);
                                if (self_.touchManager.isPlaying)
                                {
                                    self_.touchManager.playerCameraScript.animateTine(note.pitch);
                                }
                            }
                        }
                    }
                    else
                    {
                        self_.StartTimelineMove = false;
                    }
                }
                self_.lastTestTime = playheadTime;
                return YieldDefault(2);
            }
        }
    }

    /// <summary>
    /// Coroutine that uploads the current strip. On its first step it saves the strip under
    /// uploadTitle to a temporary file, starts databaseAccess.uploadStripAsFile, and yields that
    /// Coroutine, so Unity resumes it only when the upload ends. On the second step it stores
    /// databaseAccess.returnValue as lastUniqueKey with line breaks removed, deletes the temporary
    /// file, and ends.
    /// </summary>
    [Serializable]
    internal sealed class UploadStripGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        /// <summary>
        /// The arguments are kept as fields so each GetEnumerator call starts a fresh upload with
        /// the same values.
        /// </summary>
        internal int isPublic;

        internal int displayStyle;

        internal int doLoop;

        internal int autoplay;

        internal string notes;

        internal string username;

        internal string credits;

        internal string message;

        internal string uploadTitle;

        internal AudioManager self_;

        public UploadStripGenerator(
            int isPublic,
            int displayStyle,
            int doLoop,
            int autoplay,
            string notes,
            string username,
            string credits,
            string message,
            string uploadTitle,
            AudioManager self_)
        {
            this.isPublic = isPublic;
            this.displayStyle = displayStyle;
            this.doLoop = doLoop;
            this.autoplay = autoplay;
            this.notes = notes;
            this.username = username;
            this.credits = credits;
            this.message = message;
            this.uploadTitle = uploadTitle;
            this.self_ = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new Enumerator(isPublic, displayStyle, doLoop, autoplay, notes, username, credits, message, uploadTitle, self_);
        }

        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            /// <summary>
            /// originalName holds the strip's name while it is swapped for uploadTitle, and
            /// fileName is kept so the second step can delete the file it uploaded.
            /// </summary>
            internal string originalName;

            internal string filePath;

            internal string fileName;

            internal int isPublic;

            internal int displayStyle;

            internal int doLoop;

            internal int autoplay;

            internal string notes;

            internal string username;

            internal string credits;

            internal string message;

            internal string uploadTitle;

            internal AudioManager self_;

            public Enumerator(
                int isPublic,
                int displayStyle,
                int doLoop,
                int autoplay,
                string notes,
                string username,
                string credits,
                string message,
                string uploadTitle,
                AudioManager self_)
            {
                this.isPublic = isPublic;
                this.displayStyle = displayStyle;
                this.doLoop = doLoop;
                this.autoplay = autoplay;
                this.notes = notes;
                this.username = username;
                this.credits = credits;
                this.message = message;
                this.uploadTitle = uploadTitle;
                this.self_ = self_;
            }

            public override bool MoveNext()
            {
                // State 1 means finished and state 2 is the resume after the upload coroutine; any
                // other value, the initial one included, starts the upload.
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self_.lastUniqueKey = self_.databaseAccess.returnValue;
                        self_.lastUniqueKey = self_.lastUniqueKey.Replace("\n", string.Empty);
                        self_.lastUniqueKey = self_.lastUniqueKey.Replace("\r", string.Empty);
                        File.Delete(fileName);
                        // YieldDefault(1) is called only to move the state to finished; returning
                        // false ends the coroutine without yielding again.
                        YieldDefault(1);
                        return false;
                }
                self_.lastUniqueKey = string.Empty;
                self_.uploadResult = string.Empty;
                originalName = self_.currentStrip.name;
                // The name is swapped only around SaveStripToFile, so the file carries uploadTitle
                // as StripName while the strip in memory keeps its own name.
                self_.currentStrip.name = uploadTitle;
                self_.SaveStripToFile("UploadTempFile.bytes", true);
                self_.currentStrip.name = originalName;
                // This rebuilds the folder path SaveStripToFile used, so fileName points at the
                // file that was just written.
                filePath = string.Empty;
                if (self_.touchManager.isMacStore)
                {
                    filePath = Application.persistentDataPath + "/";
                }
                else
                {
                    filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
                }
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                fileName = filePath + "UploadTempFile.bytes";
                // Yielding a Coroutine makes Unity wait for the upload to finish before MoveNext
                // runs again in state 2.
                return Yield(2, self_.StartCoroutine_Auto(self_.databaseAccess.uploadStripAsFile(credits, username, AudioManager.version, fileName, message, isPublic, doLoop, autoplay, displayStyle, notes, uploadTitle)));
            }
        }
    }

    /// <summary>
    /// Coroutine that starts databaseAccess.downloadStrip for the key, waits for it, and only logs
    /// the returned text; it loads nothing into a strip.
    /// </summary>
    [Serializable]
    internal sealed class DownloadStripGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal string key;

        internal AudioManager self_;

        public DownloadStripGenerator(string key, AudioManager self_)
        {
            this.key = key;
            this.self_ = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new Enumerator(key, self_);
        }

        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal string key;

            internal AudioManager self_;

            public Enumerator(string key, AudioManager self_)
            {
                this.key = key;
                this.self_ = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        Debug.Log(self_.databaseAccess.returnValue);
                        YieldDefault(1);
                        return false;
                }
                // The first step starts the download and yields its Coroutine, so state 2 runs
                // only after the download has finished.
                return Yield(2, self_.StartCoroutine_Auto(self_.databaseAccess.downloadStrip(key)));
            }
        }
    }

    [Serializable]
    internal sealed partial class SavePngGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal string filename;

        internal AudioManager self_;

        public SavePngGenerator(string filename, AudioManager self_)
        {
            this.filename = filename;
            this.self_ = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new Enumerator(filename, self_);
        }

        /// <summary>
        /// Steps SavePNG, the same job written as a C# iterator.
        /// </summary>
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
        {
            /// <summary>
            /// savePNG is created once per enumerator from SavePNG(filename) and keeps its own
            /// position between steps.
            /// </summary>
            internal IEnumerator savePNG;

            public Enumerator(string filename, AudioManager self_)
            {
                savePNG = self_.SavePNG(filename);
            }

            public override bool MoveNext()
            {
                // Each step advances savePNG and passes its Current value on; when savePNG ends,
                // the && skips Yield and returning false ends this enumerator too.
                return savePNG.MoveNext() && Yield(2, savePNG.Current);
            }
        }
    }

    /// <summary>
    /// Downloads the strip stored under the key, loads its lines into slot 0 and marks it as
    /// loaded from the web; editing is allowed when the strip was published with editing allowed.
    /// </summary>
    [Serializable]
    internal sealed class LoadStripFromWebGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal string key;

        internal AudioManager self_;

        public LoadStripFromWebGenerator(string key, AudioManager self_)
        {
            this.key = key;
            this.self_ = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new Enumerator(key, self_);
        }

        [Serializable]
        internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal string key;

            internal AudioManager self_;

            public Enumerator(string key, AudioManager self_)
            {
                this.key = key;
                this.self_ = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The reply is parsed into slot 0 by LoadStripFromStringArray, which also
                        // rebuilds the display and clears undo and redo before the web flags below
                        // are set.
                        self_.LoadStripFromStringArray(self_.databaseAccess.returnValue.Split(new char[1] { '\n' }));
                        AudioManager.WasLoadedFromWeb = true;
                        self_.allowWebEditing = self_.currentStrips[0].allowEditingPublish == 1;
                        AudioManager.stripLength = self_.getEndTimeRangeClamped();
                        // waitingForStripLoad is cleared last, after the strip, allowWebEditing
                        // and stripLength are all in place.
                        AudioManager.waitingForStripLoad = false;
                        YieldDefault(1);
                        return false;
                }
                return Yield(2, self_.StartCoroutine_Auto(self_.databaseAccess.downloadStrip(key)));
            }
        }
    }
}
