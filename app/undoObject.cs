/*
 * Records one undoable edit as three lists matched by index: notes holds the live Note objects,
 * while notes_start and notes_end hold their states before and after the edit. doUndo and doRedo
 * copy the chosen state's time, pitch and flags onto each live note, reset temptime to the
 * restored time and clear flagForDelete. Tempo and strip length are kept as separate start and end
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class undoObject
{
    public List<Note> notes;

    public List<Note> notes_start;

    public List<Note> notes_end;

    public float bpm;

    public float bpm_end;

    public float stripLength;

    public float stripLength_end;

    /// <summary>
    /// Tempo defaults to 1 and both strip lengths to -1 for the start and end states.
    /// </summary>
    public undoObject()
    {
        notes = new List<Note>();
        notes_start = new List<Note>();
        notes_end = new List<Note>();
        bpm = 1f;
        bpm_end = 1f;
        stripLength = -1;
        stripLength_end = -1;
    }

    public virtual void storeNodes(UnityScript.Lang.Array nodes)
    {
    }

    public virtual void storeStarts(UnityScript.Lang.Array starts)
    {
    }

    public virtual void storeEnds(UnityScript.Lang.Array ends)
    {
    }

    /// <summary>
    /// Walks notes in order and applies notes_start at the same index. If notes_start is shorter,
    /// each note past its end is logged and left unchanged. Volume and color are not restored.
    /// </summary>
    public virtual void doUndo()
    {
        int index = 0;
        foreach (object item in notes)
        {
            Note note = (Note)item;
            if (notes_start.Count > index)
            {
                note.time = notes_start[index].time;
                note.temptime = note.time;
                note.pitch = notes_start[index].pitch;
                note.isSelected = notes_start[index].isSelected;
                note.isSelectedTemp = notes_start[index].isSelectedTemp;
                note.isActive = notes_start[index].isActive;
                note.isDeleted = notes_start[index].isDeleted;
                note.isSharpNote = notes_start[index].isSharpNote;
                note.flagForDelete = false;
            }
            else
            {
                Debug.Log("Undo count is not right, something wrong");
            }

            index++;
        }
    }

    /// <summary>
    /// Works like doUndo but reads notes_end, so an undo followed by a redo returns each note to
    /// its after-edit state.
    /// </summary>
    public virtual void doRedo()
    {
        int index = 0;
        foreach (object item in notes)
        {
            Note note = (Note)item;
            if (notes_end.Count > index)
            {
                note.time = notes_end[index].time;
                note.temptime = note.time;
                note.pitch = notes_end[index].pitch;
                note.isSelected = notes_end[index].isSelected;
                note.isSelectedTemp = notes_end[index].isSelectedTemp;
                note.isActive = notes_end[index].isActive;
                note.isDeleted = notes_end[index].isDeleted;
                note.isSharpNote = notes_end[index].isSharpNote;
                note.flagForDelete = false;
            }
            else
            {
                Debug.Log("Redo count is not right, something wrong");
            }

            index++;
        }
    }
}
