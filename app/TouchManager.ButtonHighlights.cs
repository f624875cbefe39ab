/*
 * Gives a brief visual flash to the on-screen buttons that a TouchManager drives. Each public
 * Highlight method starts a coroutine on this component. The coroutine sets the button's isActive
 * flag, calls UpdateColor with the shared baseButtonColor and a highlight colour, waits, then
 * clears the flag and calls UpdateColor again with the same two colours. The undo and redo flashes
 * depend on whether audioManager's undo or redo stack has any entries.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class TouchManager : MonoBehaviour
{

    /// <summary>
    /// Returns at once; the flash runs over the next frames through Unity's coroutine scheduler, so
    /// it stops early if this component's GameObject is disabled or destroyed, leaving isActive
    /// true.
    /// </summary>
    public void HighlightOptionsButton()
    {
        StartCoroutine(HighlightOptionsButtonCoroutine());
    }

    /// <summary>
    /// Both UpdateColor calls receive identical arguments, so the isActive value set just before
    /// each call is the only thing that differs between them. The flag must be set before
    /// UpdateColor, not after.
    /// </summary>
    IEnumerator HighlightOptionsButtonCoroutine()
    {
        UIOptionsButton.isActive=true;

        UIOptionsButton.UpdateColor(baseButtonColor, Color.green);
        // WaitForSeconds counts scaled time, so a Time.timeScale of 0.5 stretches the 0.4 s flash
        // to 0.8 s real time, and a timeScale of 0 never reaches the reset below.
        yield return new WaitForSeconds(0.4f);

        // Repeated taps are not merged: each call starts its own coroutine, so an earlier run can
        // clear isActive while a later one is still waiting.
        UIOptionsButton.isActive = false;
        UIOptionsButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightSpeedUpButton()
    {
        StartCoroutine(HighlightSpeedUpButtonCoroutine());
    }

    /// <summary>
    /// Same flash pattern as the options button, applied to UISpeedUpButton with green.
    /// </summary>
    IEnumerator HighlightSpeedUpButtonCoroutine()
    {
        UISpeedUpButton.isActive = true;

        UISpeedUpButton.UpdateColor(baseButtonColor, Color.green);
        yield return new WaitForSeconds(0.4f);

        UISpeedUpButton.isActive = false;
        UISpeedUpButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightSpeedDownButton()
    {
        StartCoroutine(HighlightSpeedDownButtonCoroutine());
    }

    /// <summary>
    /// Same pattern for UISpeedDownButton, also green for 0.4 s.
    /// </summary>
    IEnumerator HighlightSpeedDownButtonCoroutine()
    {
        UISpeedDownButton.isActive = true;

        UISpeedDownButton.UpdateColor(baseButtonColor, Color.green);
        yield return new WaitForSeconds(0.4f);

        UISpeedDownButton.isActive = false;
        UISpeedDownButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightRewindButton()
    {
        StartCoroutine(HighlightRewindButtonCoroutine());
    }

    /// <summary>
    /// Same pattern for UIRewindButton in green.
    /// </summary>
    IEnumerator HighlightRewindButtonCoroutine()
    {
        UIRewindButton.isActive = true;

        UIRewindButton.UpdateColor(baseButtonColor, Color.green);
        yield return new WaitForSeconds(0.4f);

        UIRewindButton.isActive = false;
        UIRewindButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightDeleteButton()
    {
        StartCoroutine(HighlightDeleteButtonCoroutine());
    }

    /// <summary>
    /// The delete button flashes in Color.red rather than green, but the timing and flag order are
    /// the same as the others.
    /// </summary>
    IEnumerator HighlightDeleteButtonCoroutine()
    {
        UIDeleteButton.isActive = true;

        UIDeleteButton.UpdateColor(baseButtonColor, Color.red);
        yield return new WaitForSeconds(0.4f);

        UIDeleteButton.isActive = false;
        UIDeleteButton.UpdateColor(baseButtonColor, Color.red);
    }

    public void HighlightActiveButton()
    {
        StartCoroutine(HighlightActiveButtonCoroutine());
    }

    /// <summary>
    /// new Color(.5f, 0, 0) is a dark red at half the red channel; the three-argument constructor
    /// sets alpha to 1, so the highlight is fully opaque.
    /// </summary>
    IEnumerator HighlightActiveButtonCoroutine()
    {
        UIActiveButton.isActive = true;

        UIActiveButton.UpdateColor(baseButtonColor, new Color(.5f, 0, 0));
        yield return new WaitForSeconds(0.4f);

        UIActiveButton.isActive = false;
        UIActiveButton.UpdateColor(baseButtonColor, new Color(.5f, 0, 0));
    }

    public void HighlightUndoButton()
    {
        StartCoroutine(HighlightUndoButtonCoroutine());
    }

    /// <summary>
    /// Chooses the feedback from audioManager.undoStack: with one or more entries it flashes green
    /// for 0.4 s, and with an empty stack it flashes red for only 0.2 s. The count is read once at
    /// the start, so an entry pushed during the wait does not change the colour.
    /// </summary>
    IEnumerator HighlightUndoButtonCoroutine()
    {
        if(audioManager.undoStack.Count > 0)
        {
            UIUndoButton.isActive = true;

            UIUndoButton.UpdateColor(baseButtonColor, Color.green);
            // Waits one frame before the timed wait, so the flash lasts at least one frame plus
            // 0.4 s even if the frame itself is long.
            yield return null;
            yield return new WaitForSeconds(0.4f);

            UIUndoButton.isActive = false;
            UIUndoButton.UpdateColor(baseButtonColor, Color.green);
        }
        else
        {
            UIUndoButton.isActive = true;

            UIUndoButton.UpdateColor(baseButtonColor, Color.red);
            yield return null;
            // Shorter red flash for the empty-stack case; the extra frame from the null yield
            // above still applies.
            yield return new WaitForSeconds(0.2f);

            UIUndoButton.isActive = false;
            UIUndoButton.UpdateColor(baseButtonColor, Color.red);
        }
    }

    public void HighlightRedoButton()
    {
        StartCoroutine(HighlightRedoButtonCoroutine());
    }

    /// <summary>
    /// Mirrors the undo logic against audioManager.redoStack: green for 0.4 s when it has entries,
    /// red for 0.2 s when it is empty.
    /// </summary>
    IEnumerator HighlightRedoButtonCoroutine()
    {
        if (audioManager.redoStack.Count > 0)
        {
            UIRedoButton.isActive = true;

            UIRedoButton.UpdateColor(baseButtonColor, Color.green);
            yield return null;
            yield return new WaitForSeconds(0.4f);

            UIRedoButton.isActive = false;
            UIRedoButton.UpdateColor(baseButtonColor, Color.green);
        }
        else
        {
            UIRedoButton.isActive = true;

            UIRedoButton.UpdateColor(baseButtonColor, Color.red);
            yield return null;
            yield return new WaitForSeconds(0.2f);

            UIRedoButton.isActive = false;
            UIRedoButton.UpdateColor(baseButtonColor, Color.red);
        }
    }

    public void HighlightCopyButton()
    {
        StartCoroutine(HighlightCopyButtonCoroutine());
    }

    /// <summary>
    /// From here on every flash also waits one frame before the 0.4 s wait, so these last slightly
    /// longer than the options, speed, rewind, delete and active flashes.
    /// </summary>
    IEnumerator HighlightCopyButtonCoroutine()
    {
        UICopyButton.isActive = true;

        UICopyButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UICopyButton.isActive = false;
        UICopyButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightShareButton()
    {
        StartCoroutine(HighlightShareButtonCoroutine());
    }

    /// <summary>
    /// Same one-frame-plus-0.4 s green flash, for UIShareButton.
    /// </summary>
    IEnumerator HighlightShareButtonCoroutine()
    {
        UIShareButton.isActive = true;

        UIShareButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIShareButton.isActive = false;
        UIShareButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightPlayerButton()
    {
        StartCoroutine(HighlightPlayerButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UIPlayerButton.
    /// </summary>
    IEnumerator HighlightPlayerButtonCoroutine()
    {
        UIPlayerButton.isActive = true;

        UIPlayerButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIPlayerButton.isActive = false;
        UIPlayerButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightSaveButton()
    {
        StartCoroutine(HighlightSaveButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UISaveButton.
    /// </summary>
    IEnumerator HighlightSaveButtonCoroutine()
    {
        UISaveButton.isActive = true;

        UISaveButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UISaveButton.isActive = false;
        UISaveButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightSaveAsButton()
    {
        StartCoroutine(HighlightSaveAsButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UISaveAsButton.
    /// </summary>
    IEnumerator HighlightSaveAsButtonCoroutine()
    {
        UISaveAsButton.isActive = true;

        UISaveAsButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UISaveAsButton.isActive = false;
        UISaveAsButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightLoadButton()
    {
        StartCoroutine(HighlightLoadButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UILoadButton.
    /// </summary>
    IEnumerator HighlightLoadButtonCoroutine()
    {
        UILoadButton.isActive = true;

        UILoadButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UILoadButton.isActive = false;
        UILoadButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightPasteButton()
    {
        StartCoroutine(HighlightPasteButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UIPasteButton.
    /// </summary>
    IEnumerator HighlightPasteButtonCoroutine()
    {
        UIPasteButton.isActive = true;

        UIPasteButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIPasteButton.isActive = false;
        UIPasteButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightPastePlainButton()
    {
        StartCoroutine(HighlightPastePlainButtonCoroutine());
    }

    /// <summary>
    /// Same green flash for UIPastePlainButton.
    /// </summary>
    IEnumerator HighlightPastePlainButtonCoroutine()
    {
        UIPastePlainButton.isActive = true;

        UIPastePlainButton.UpdateColor(baseButtonColor, Color.green);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIPastePlainButton.isActive = false;
        UIPastePlainButton.UpdateColor(baseButtonColor, Color.green);
    }

    public void HighlightInternetArchiveButton()
    {
        StartCoroutine(HighlightInternetArchiveButtonCoroutine());
    }

    /// <summary>
    /// Drives UIPNGButton, not a field matching the method name, and uses Color.yellow with the
    /// one-frame-plus-0.4 s timing.
    /// </summary>
    IEnumerator HighlightInternetArchiveButtonCoroutine()
    {
        UIPNGButton.isActive = true;

        UIPNGButton.UpdateColor(baseButtonColor, Color.yellow);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIPNGButton.isActive = false;
        UIPNGButton.UpdateColor(baseButtonColor, Color.yellow);
    }

    public void HighlightUrlButton()
    {
        StartCoroutine(HighlightUrlButtonCoroutine());
    }

    /// <summary>
    /// Yellow flash for UIURLButton, timed like the PNG button.
    /// </summary>
    IEnumerator HighlightUrlButtonCoroutine()
    {
        UIURLButton.isActive = true;

        UIURLButton.UpdateColor(baseButtonColor, Color.yellow);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIURLButton.isActive = false;
        UIURLButton.UpdateColor(baseButtonColor, Color.yellow);
    }

    public void HighlightUploadButton()
    {
        StartCoroutine(HighlightUploadButtonCoroutine());
    }

    /// <summary>
    /// Yellow flash for UIUploadButton.
    /// </summary>
    IEnumerator HighlightUploadButtonCoroutine()
    {
        UIUploadButton.isActive = true;

        UIUploadButton.UpdateColor(baseButtonColor, Color.yellow);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIUploadButton.isActive = false;
        UIUploadButton.UpdateColor(baseButtonColor, Color.yellow);
    }

    public void HighlightMidiButton()
    {
        StartCoroutine(HighlightMidiButtonCoroutine());
    }

    /// <summary>
    /// Yellow flash for UIMidiButton, the last of the yellow group, with the same flag order and
    /// timing.
    /// </summary>
    IEnumerator HighlightMidiButtonCoroutine()
    {
        UIMidiButton.isActive = true;

        UIMidiButton.UpdateColor(baseButtonColor, Color.yellow);
        yield return null;
        yield return new WaitForSeconds(0.4f);

        UIMidiButton.isActive = false;
        UIMidiButton.UpdateColor(baseButtonColor, Color.yellow);
    }
}
