/*
 * Holds one note's musical state (pitch, time, volume, selection and delete flags) together with
 * the meshes that draw it, and repaints those meshes from that state. Display choices follow the
 * static TouchManager settings allowNonMusicBoxNotes, highlightIllegalNotes and colorSet. UV edits
 * pick one of four quarter-width columns of the indicator texture: 0–0.25 plain, 0.25–0.5 illegal,
 * 0.5–0.75 sharp, and 0.75–1 illegal and sharp. isSharp stores its result in isSharpNote, which
 * every paint method reads.
 */
using System;
using UnityEngine;

[Serializable]
public class Note
{
    public bool isSelected;

    /// <summary>
    /// Read instead of isSelected when updateHighlightColor is called with doTempSel true.
    /// </summary>
    public bool isSelectedTemp;

    public bool isActive;

    public bool isDeleted;

    /// <summary>
    /// When set, updateHighlightColor paints both meshes red; undoObject's undo and redo clear it.
    /// </summary>
    public bool flagForDelete;

    public int pitch;

    public float time;

    public float volume;

    /// <summary>
    /// undoObject's undo and redo reset it to the restored time; the copy constructor does not
    /// carry it.
    /// </summary>
    public float temptime;

    public int temppitch;

    public AudioClip audioClip;

    public Transform noteIndicator;

    public Transform noteIndicatorTopStrip;

    public bool isSharpNote;

    public bool isIllegal;

    /// <summary>
    /// Filled by the paint methods on each call: meshf and mesh belong to noteIndicator, and
    /// shmeshf and shmesh to noteIndicatorTopStrip.
    /// </summary>
    public MeshFilter meshf;

    public Mesh mesh;

    public MeshFilter shmeshf;

    public Mesh shmesh;

    public int color;

    /// <summary>
    /// The defaults give a full-volume, active, unselected note at pitch 0 and time 0, with
    /// temppitch at -1.
    /// </summary>
    public Note()
    {
        isDeleted = false;
        isActive = true;
        isSelected = false;
        isSelectedTemp = false;
        isIllegal = false;
        isSharpNote = false;
        time = 0;
        pitch = 0;
        volume = 1;
        color = 0;
        temppitch = -1;
    }

    /// <summary>
    /// Copies state and flags but not temptime, flagForDelete, the audio clip or any transform or
    /// mesh reference, so the copy is not tied to the source's scene objects.
    /// </summary>
    public Note(Note note)
    {
        isSelected = note.isSelected;
        isSelectedTemp = note.isSelectedTemp;
        time = note.time;
        pitch = note.pitch;
        volume = note.volume;
        isActive = note.isActive;
        isDeleted = note.isDeleted;
        isIllegal = note.isIllegal;
        color = note.color;
        isSharpNote = note.isSharpNote;
        temppitch = note.temppitch;
    }

    /// <summary>
    /// Sets isSharpNote to state and rewrites only the body mesh UVs; the top strip and the vertex
    /// colours are left as they are.
    /// </summary>
    public virtual void setTempSharpDisplay(bool state)
    {
        // MeshFilter.mesh gives this object its own mesh instance, and mesh.uv returns a copy, so
        // the edited array must be assigned back at the end. The mesh needs at least four UVs.
        meshf = (MeshFilter)noteIndicator.GetComponent(typeof(MeshFilter));
        mesh = meshf.mesh;
        Vector2[] uv = mesh.uv;
        isSharpNote = state;
        // With non-music-box notes off, the plain column is shown whatever state or isIllegal say.
        if (TouchManager.allowNonMusicBoxNotes == 0)
        {
            // Vertices 0 and 2 take the column's left edge and vertices 1 and 3 its right edge; v
            // runs from 0 to 1, so each column spans the full texture height.
            uv[0].x = 0;
            uv[0].y = 0;
            uv[1].x = .25f;
            uv[1].y = 0;
            uv[2].x = 0;
            uv[2].y = 1;
            uv[3].x = .25f;
            uv[3].y = 1;
        }
        else if (TouchManager.highlightIllegalNotes == 1)
        {
            if (isIllegal && !isSharpNote)
            {
                uv[0].x = .25f;
                uv[0].y = 0;
                uv[1].x = .5f;
                uv[1].y = 0;
                uv[2].x = .25f;
                uv[2].y = 1;
                uv[3].x = .5f;
                uv[3].y = 1;
            }
            else if (isIllegal && isSharpNote)
            {
                uv[0].x = .75f;
                uv[0].y = 0;
                uv[1].x = 1;
                uv[1].y = 0;
                uv[2].x = .75f;
                uv[2].y = 1;
                uv[3].x = 1;
                uv[3].y = 1;
            }
            else if (!isIllegal && isSharpNote)
            {
                uv[0].x = .5f;
                uv[0].y = 0;
                uv[1].x = .75f;
                uv[1].y = 0;
                uv[2].x = .5f;
                uv[2].y = 1;
                uv[3].x = .75f;
                uv[3].y = 1;
            }
            else
            {
                uv[0].x = 0;
                uv[0].y = 0;
                uv[1].x = .25f;
                uv[1].y = 0;
                uv[2].x = 0;
                uv[2].y = 1;
                uv[3].x = .25f;
                uv[3].y = 1;
            }
        }
        else if (isSharpNote)
        {
            uv[0].x = .5f;
            uv[0].y = 0;
            uv[1].x = .75f;
            uv[1].y = 0;
            uv[2].x = .5f;
            uv[2].y = 1;
            uv[3].x = .75f;
            uv[3].y = 1;
        }
        else
        {
            uv[0].x = 0;
            uv[0].y = 0;
            uv[1].x = .25f;
            uv[1].y = 0;
            uv[2].x = 0;
            uv[2].y = 1;
            uv[3].x = .25f;
            uv[3].y = 1;
        }

        mesh.uv = uv;
    }

    /// <summary>
    /// Repaints the body and the top strip. It first chooses the UV column from the illegal and
    /// sharp flags. It then sets colours from selection, the delete flag, activity and deletion, in
    /// that order, so each later step overrides the earlier ones.
    /// </summary>
    public virtual void updateHighlightColor(Color basecol, Color selcol, Color flagDelete, bool doTempSel)
    {
        if (noteIndicator != null)
        {
            // Without a top strip, the simpler repaint runs instead; it ignores selection, illegal
            // and delete state and paints basecol only.
            if (!noteIndicatorTopStrip)
            {
                updateHighlightColorLite(basecol, selcol, flagDelete);
            }
            else
            {
                meshf = (MeshFilter)noteIndicator.GetComponent(typeof(MeshFilter));
                mesh = meshf.mesh;
                Color[] colors = new Color[4];
                Vector2[] uv = mesh.uv;
                int i;
                shmeshf = (MeshFilter)noteIndicatorTopStrip.gameObject.GetComponent(typeof(MeshFilter));
                shmesh = shmeshf.mesh;
                Color[] topStripColors = new Color[4];
                // Unlike setTempSharpDisplay, this branch still shows the illegal column when
                // highlighting is on, but never a sharp column.
                if (TouchManager.allowNonMusicBoxNotes == 0)
                {
                    if (isIllegal && TouchManager.highlightIllegalNotes == 1)
                    {
                        uv[0].x = .25f;
                        uv[0].y = 0;
                        uv[1].x = .5f;
                        uv[1].y = 0;
                        uv[2].x = .25f;
                        uv[2].y = 1;
                        uv[3].x = .5f;
                        uv[3].y = 1;
                    }
                    else
                    {
                        uv[0].x = 0;
                        uv[0].y = 0;
                        uv[1].x = .25f;
                        uv[1].y = 0;
                        uv[2].x = 0;
                        uv[2].y = 1;
                        uv[3].x = .25f;
                        uv[3].y = 1;
                    }
                }
                else if (TouchManager.highlightIllegalNotes == 1)
                {
                    if (isIllegal && !isSharpNote)
                    {
                        uv[0].x = .25f;
                        uv[0].y = 0;
                        uv[1].x = .5f;
                        uv[1].y = 0;
                        uv[2].x = .25f;
                        uv[2].y = 1;
                        uv[3].x = .5f;
                        uv[3].y = 1;
                    }
                    else if (isIllegal && isSharpNote)
                    {
                        uv[0].x = .75f;
                        uv[0].y = 0;
                        uv[1].x = 1;
                        uv[1].y = 0;
                        uv[2].x = .75f;
                        uv[2].y = 1;
                        uv[3].x = 1;
                        uv[3].y = 1;
                    }
                    else if (!isIllegal && isSharpNote)
                    {
                        uv[0].x = .5f;
                        uv[0].y = 0;
                        uv[1].x = .75f;
                        uv[1].y = 0;
                        uv[2].x = .5f;
                        uv[2].y = 1;
                        uv[3].x = .75f;
                        uv[3].y = 1;
                    }
                    else
                    {
                        uv[0].x = 0;
                        uv[0].y = 0;
                        uv[1].x = .25f;
                        uv[1].y = 0;
                        uv[2].x = 0;
                        uv[2].y = 1;
                        uv[3].x = .25f;
                        uv[3].y = 1;
                    }
                }
                else if (isSharpNote)
                {
                    uv[0].x = .5f;
                    uv[0].y = 0;
                    uv[1].x = .75f;
                    uv[1].y = 0;
                    uv[2].x = .5f;
                    uv[2].y = 1;
                    uv[3].x = .75f;
                    uv[3].y = 1;
                }
                else
                {
                    uv[0].x = 0;
                    uv[0].y = 0;
                    uv[1].x = .25f;
                    uv[1].y = 0;
                    uv[2].x = 0;
                    uv[2].y = 1;
                    uv[3].x = .25f;
                    uv[3].y = 1;
                }

                // doTempSel picks which flag counts: isSelectedTemp when true, isSelected when
                // false. For example, isSelected true with doTempSel true and isSelectedTemp false
                // paints the note as unselected.
                if (isSelected && !doTempSel || doTempSel && isSelectedTemp)
                {
                    i = 0;
                    for (; i < 4; i++)
                    {
                        colors[i] = selcol;
                        topStripColors[i] = selcol;
                    }
                }
                else
                {
                    i = 0;
                    for (; i < 4; i++)
                    {
                        colors[i] = basecol;
                    }

                    // An unselected note's top strip takes basecol only when colorSet is 1; any
                    // other value keeps the strip in selcol.
                    if (TouchManager.colorSet == 1)
                    {
                        i = 0;
                        for (; i < 4; i++)
                        {
                            topStripColors[i] = basecol;
                        }
                    }
                    else
                    {
                        i = 0;
                        for (; i < 4; i++)
                        {
                            topStripColors[i] = selcol;
                        }
                    }
                }

                // A note flagged for deletion shows red on both meshes, regardless of its
                // selection.
                if (flagForDelete)
                {
                    i = 0;
                    for (; i < 4; i++)
                    {
                        colors[i] = Color.red;
                        topStripColors[i] = Color.red;
                    }
                }

                // Only alpha changes, so an inactive note keeps its hue at 0.35 alpha; a flagged,
                // inactive note shows red at 0.35.
                if (!isActive)
                {
                    i = 0;
                    for (; i < 4; i++)
                    {
                        colors[i].a = .35f;
                        topStripColors[i].a = .35f;
                    }
                }

                // Runs last, so a deleted note is fully transparent even if it is also inactive.
                if (isDeleted)
                {
                    i = 0;
                    for (; i < 4; i++)
                    {
                        colors[i].a = 0;
                        topStripColors[i].a = 0;
                    }
                }

                // All three arrays are written back, because the mesh getters returned copies.
                mesh.uv = uv;
                mesh.colors = colors;
                shmesh.colors = topStripColors;
            }
        }
    }

    /// <summary>
    /// Paints only the body: the sharp or plain column, with basecol on all four vertices. selcol,
    /// flagDelete, isIllegal and the TouchManager settings do not affect it.
    /// </summary>
    public virtual void updateHighlightColorLite(Color basecol, Color selcol, Color flagDelete)
    {
        if (noteIndicator != null)
        {
            meshf = (MeshFilter)noteIndicator.GetComponent(typeof(MeshFilter));
            mesh = meshf.mesh;
            Color[] colors = new Color[4];
            Vector2[] uv = mesh.uv;
            int i;
            if (isSharpNote)
            {
                uv[0].x = .5f;
                uv[0].y = 0;
                uv[1].x = .75f;
                uv[1].y = 0;
                uv[2].x = .5f;
                uv[2].y = 1;
                uv[3].x = .75f;
                uv[3].y = 1;
            }
            else
            {
                uv[0].x = 0;
                uv[0].y = 0;
                uv[1].x = .25f;
                uv[1].y = 0;
                uv[2].x = 0;
                uv[2].y = 1;
                uv[3].x = .25f;
                uv[3].y = 1;
            }

            i = 0;
            for (; i < 4; i++)
            {
                colors[i] = basecol;
            }

            mesh.uv = uv;
            mesh.colors = colors;
        }
    }

    /// <summary>
    /// Returns whether pitch is in a fixed list for strip size 15 or 20, and stores that result in
    /// isSharpNote. stripSize is compared with 15 and 20 through Boo's runtime equality, so a boxed
    /// int matches; any other size yields false.
    /// </summary>
    public virtual bool isSharp(object stripSize)
    {
        bool flag = false;
        object obj = stripSize;
        if (global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator(obj, 15))
        {
            switch (pitch)
            {
                case 1:
                    flag = true;
                    break;
                case 3:
                    flag = true;
                    break;
                case 6:
                    flag = true;
                    break;
                case 8:
                    flag = true;
                    break;
                case 10:
                    flag = true;
                    break;
                case 13:
                    flag = true;
                    break;
                case 15:
                    flag = true;
                    break;
                case 18:
                    flag = true;
                    break;
                case 20:
                    flag = true;
                    break;
                case 22:
                    flag = true;
                    break;
                case 25:
                    flag = true;
                    break;
            }
        }
        else if (global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator(obj, 20))
        {
            // For size 20, every pitch above 34 counts as sharp: pitch 36 gives true, while pitch
            // 34 falls through to the list and gives false.
            if (pitch > 34)
            {
                flag = true;
            }
            else
            {
                switch (pitch)
                {
                    case 1:
                        flag = true;
                        break;
                    case 3:
                        flag = true;
                        break;
                    case 6:
                        flag = true;
                        break;
                    case 8:
                        flag = true;
                        break;
                    case 10:
                        flag = true;
                        break;
                    case 13:
                        flag = true;
                        break;
                    case 15:
                        flag = true;
                        break;
                    case 18:
                        flag = true;
                        break;
                    case 20:
                        flag = true;
                        break;
                    case 22:
                        flag = true;
                        break;
                    case 25:
                        flag = true;
                        break;
                }
            }
        }

        // Written on every call, so an unknown size or an unlisted pitch also clears an earlier
        // true.
        isSharpNote = flag;
        return flag;
    }

    public virtual void updateSharp()
    {
    }
}
