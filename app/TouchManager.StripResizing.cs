/*
 * Grows, trims and lays out the note strip for the three strip sizes the code checks: 15, 20 and
 * 30. buildStripForLength passes a signed block count to a per-size builder, which creates or
 * destroys extra note cells and vertical line pairs at the end of their lists. It then updates the
 * strip length fields on audioManager and calls updateResizeElements. updateResizeElements takes
 * the rightmost cell and stretches the notes collider, background and strip camera out to it,
 * moves the extend and reduce buttons there, and rescales the vertical lines.
 * resetExtraStripLength destroys every extra for the current size and runs the same layout again.
 */
using UnityEngine;

public partial class TouchManager : MonoBehaviour
{
    /// <summary>
    /// Sets each vertical line's width to pixelsWidth(2, camera) and its height to a fixed value
    /// for the strip size. Main lines use myCamera and zoom lines use zoomCamera. Size 15 uses
    /// height 7.100007 and sizes 20 and 30 share 8.640004; any other value of which changes
    /// nothing.
    /// </summary>
    public virtual void resizeVerticalLines(int which)
    {
        if(which == 15) {
            // Enumerating a Transform visits its direct children, so this covers the built-in
            // lines and also the extras that buildExtraMesh15 parents here; the extra lists below
            // then set those extras to the same values again.
            foreach(Transform child in verts_15_main_parent)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 7.100007f;
                    temp.y = mainHeight;
                child.localScale = temp;
                
            }
            foreach(Transform child in verts_15_zoom_parent)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 7.100007f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals15_main)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 7.100007f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals15_zoom)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 7.100007f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
        }
        else if (which == 20) {
            foreach(Transform child in verts_20_main_parent)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in verts_20_zoom_parent)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                    child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals20_main)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals20_zoom)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
        }
        else if (which == 30) {
            foreach(Transform child in verts_30_main_parent)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in verts_30_zoom_parent)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals30_main)
            {
                float lineWidth = pixelsWidth(2,myCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
            foreach(Transform child in extraVerticals30_zoom)
            {
                float lineWidth = pixelsWidth(2,zoomCamera);
                Vector3 temp = child.localScale;
                    temp.x = lineWidth;
                child.localScale = temp;
                temp = child.localScale;
                    const float mainHeight = 8.640004f;
                    temp.y = mainHeight;
                child.localScale = temp;
            }
        }
        
    }

    /// <summary>
    /// Everything here is derived from the strip's right end, which is read from the extra node
    /// lists, so it must run after those lists change.
    /// </summary>
    public virtual void updateResizeElements()
    {
        Transform lastItem = null;
        Vector3 leftBounds = leftResizingExtent.position;
        Vector3 leftBoundsNotes = leftResizingExtentNotes.position;
        Vector3 maxPos;

        if(audioManager.currentStrip.stripSize == 15)
        {
            // With no extras the fixed last cell is used. Otherwise the loop leaves lastItem at
            // the final direct child of the newest extra node, and if that node has no children
            // the fixed cell is kept.
            lastItem = last15item;
            if(extraNodes15.Count > 0)
            {
                foreach(Transform child in extraNodes15[extraNodes15.Count-1]) 
                {
                    lastItem = child;
                }
            }

            // bounds.max is the world-space far corner of the last cell, so the collider,
            // background and camera are sized from the left extent transforms to that cell's right
            // edge.
            maxPos = lastItem.renderer.bounds.max;

            resizeCollider(notesTouch15,leftBoundsNotes,maxPos);
            resizeObjects(stripBGElements,leftBounds,maxPos);
            resizeCamera(stripCamera,leftBounds,maxPos);

            // Both buttons are placed at the far corner, then only the reduce button is moved to
            // the cell's near depth (bounds.min.z), so the two end up at different z.
            extendButtonTrans.position = lastItem.renderer.bounds.max;
            reduceButtonTrans.position = lastItem.renderer.bounds.max;
            float desiredZ = lastItem.renderer.bounds.min.z;
            Vector3 temp = reduceButtonTrans.position;
                temp.z = desiredZ;
            reduceButtonTrans.position = temp;
        }
        else if(audioManager.currentStrip.stripSize == 20)
        {
            lastItem = last20item;
            if(extraNodes20.Count > 0)
            {
                foreach(Transform child in extraNodes20[extraNodes20.Count-1]) 
                {
                    lastItem = child;
                }
            }

            maxPos = lastItem.renderer.bounds.max;
            resizeCollider(notesTouch20,leftBoundsNotes,maxPos);
            resizeObjects(stripBGElements,leftBounds,maxPos);
            resizeCamera(stripCamera,leftBounds,maxPos);
            extendButtonTrans.position = lastItem.renderer.bounds.max;
            reduceButtonTrans.position = lastItem.renderer.bounds.max;
            float desiredZ = lastItem.renderer.bounds.min.z;
            Vector3 temp = reduceButtonTrans.position;
                temp.z = desiredZ;
            reduceButtonTrans.position = temp;
        }
        else if(audioManager.currentStrip.stripSize == 30)
        {
            lastItem = last30item;
            if(extraNodes30.Count > 0)
            {
                foreach(Transform child in extraNodes30[extraNodes30.Count-1]) 
                {
                    lastItem = child;
                }
            }

            maxPos = lastItem.renderer.bounds.max;
            resizeCollider(notesTouch30,leftBoundsNotes,maxPos);
            resizeObjects(stripBGElements,leftBounds,maxPos);
            resizeCamera(stripCamera,leftBounds,maxPos);
            extendButtonTrans.position = lastItem.renderer.bounds.max;
            reduceButtonTrans.position = lastItem.renderer.bounds.max;
            float desiredZ = lastItem.renderer.bounds.min.z;
            Vector3 temp = reduceButtonTrans.position;
                temp.z = desiredZ;
            reduceButtonTrans.position = temp;
        }

        // These calls run for any strip size after the per-size branch. With a size other than 15,
        // 20 or 30, the collider, background, camera and buttons stay where they were.
        resizeVerticalLines(audioManager.currentStrip.stripSize);

        makeSureScrubIsOnScreen();

        updateTopStripIndicatorWidth();

        updateTopStripNoteWidths();
    }

    /// <summary>
    /// Destroys all extra cells and extra main and zoom lines for the current size and empties
    /// their lists, then lays out again so everything falls back to the fixed last cell.
    /// stripLength, stripBlockCount and stripMax are not changed here.
    /// </summary>
    public virtual void resetExtraStripLength()
    {
        int i;
        if(audioManager.currentStrip.stripSize == 15)
        {
            for(i = 0; i < extraNodes15.Count; i++) {
                // Destroy with delay 0 takes effect at the end of the frame; clearing the list
                // right after means it no longer holds the doomed objects.
                Object.Destroy(extraNodes15[i].gameObject,0);
            }
            extraNodes15.Clear();

            for(i = 0; i < extraVerticals15_main.Count; i++) {
                Object.Destroy(extraVerticals15_main[i].gameObject,0);
            }
            extraVerticals15_main.Clear();

            for(i = 0; i < extraVerticals15_zoom.Count; i++) {
                Object.Destroy(extraVerticals15_zoom[i].gameObject,0);
            }
            extraVerticals15_zoom.Clear();
        }
        else if(audioManager.currentStrip.stripSize == 20)
        {
            for(i = 0; i < extraNodes20.Count; i++) {
                Object.Destroy(extraNodes20[i].gameObject,0);
            }
            extraNodes20.Clear();

            for(i = 0; i < extraVerticals20_main.Count; i++) {
                Object.Destroy(extraVerticals20_main[i].gameObject,0);
            }
            extraVerticals20_main.Clear();

            for(i = 0; i < extraVerticals20_zoom.Count; i++) {
                Object.Destroy(extraVerticals20_zoom[i].gameObject,0);
            }
            extraVerticals20_zoom.Clear();
        }
        else if(audioManager.currentStrip.stripSize == 30)
        {
            for(i = 0; i < extraNodes30.Count; i++) {
                Object.Destroy(extraNodes30[i].gameObject,0);
            }
            extraNodes30.Clear();

            for(i = 0; i < extraVerticals30_main.Count; i++) {
                Object.Destroy(extraVerticals30_main[i].gameObject,0);
            }
            extraVerticals30_main.Clear();

            for(i = 0; i < extraVerticals30_zoom.Count; i++) {
                Object.Destroy(extraVerticals30_zoom[i].gameObject,0);
            }
            extraVerticals30_zoom.Clear();
        }
        updateResizeElements();
    }

    /// <summary>
    /// amount is a signed block count: positive grows the strip, negative shrinks it.
    /// </summary>
    public virtual void buildStripForLength(int amount)
    {
        if(audioManager.currentStrip.stripSize == 15) {
            buildExtraMesh15(amount);
        }
        else if (audioManager.currentStrip.stripSize == 20) 
        {
            buildExtraMesh20(amount);
        }
        else if (audioManager.currentStrip.stripSize == 30) 
        {
            buildExtraMesh30(amount);
        }

        // The stored length changes by the full amount, even though buildExtraMesh20 works with
        // amount/1.5 and a shrink larger than the extras list removes nothing. Example:
        // stripLength 10 and amount 4 give stripBlockCount 14 and stripMax 14 * xoffsetval.
        audioManager.currentStrip.stripLength = audioManager.currentStrip.stripLength + amount;
        audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
        audioManager.stripMax = audioManager.stripBlockCount*audioManager.xoffsetval;

        updateResizeElements();
        // stripMax must be set first because it is the clamp's upper bound. With stripMax 7, a
        // timeline target at x 9 is pulled back to 7, and anything below -1 goes to -1.
        float target = Mathf.Clamp(timeLineTarget.localPosition.x, -1, audioManager.stripMax);
        Vector3 temp = timeLineTarget.localPosition;
        temp.x = target;
        timeLineTarget.localPosition = temp;
    }

    /// <summary>
    /// Adds or removes size-15 extras: one note cell per unit of amount and one main-and-zoom line
    /// pair per two cells, always at the end of their lists. extraNode is a shared field used as
    /// scratch for each new instance.
    /// </summary>
    public virtual void buildExtraMesh15(int amount) 
    {
        int i;
        int j;
        if(amount > 0)//build big
        {
            for(i = 0; i < amount; i++) {
                // Each cell is created at the holder's pose and parented to it. It is then shifted
                // along local x by increment15 times the number of cells already present, so new
                // cells continue after earlier calls; with 4 existing extras the next one goes at
                // +4*increment15.
                extraNode = (Transform)Object.Instantiate(FifteenNotePrefab,FifteenExtrasHolder.position,FifteenExtrasHolder.rotation);
                    extraNode.parent = FifteenExtrasHolder;
                    float cellX =  extraNode.localPosition.x+increment15*extraNodes15.Count;
                Vector3 cellPos = extraNode.localPosition;
                        cellPos.x = cellX;
                    extraNode.localPosition =  cellPos;
                extraNodes15.Add(extraNode);
            }
            // Comparing against the float amount*0.5f rounds the count up: amount 3 runs j 0 and
            // 1, building two line pairs.
            for(j = 0; j < amount*0.5f; j++) {
                extraNode = (Transform)Object.Instantiate(verticalPrefab,verticalPrefabRotationMatcher15.position,verticalPrefabRotationMatcher15.rotation);
                // The line is added before its offset is computed, so Count already includes it.
                // The first extra line therefore sits at 2*increment15 and the second at
                // 4*increment15, one line per two cells.
                extraVerticals15_main.Add(extraNode);
                extraNode.parent = verts_15_main_parent;
                // Main and zoom copies get different layers (mainOnly here, zoomCam below); Unity
                // camera culling masks select on layers.
                extraNode.gameObject.layer = mainOnly;

                float mainLineX =  extraNode.localPosition.x+increment15*2*extraVerticals15_main.Count;
                Vector3 mainLinePos = extraNode.localPosition;
                mainLinePos.x = mainLineX;
                extraNode.localPosition =  mainLinePos;

                extraNode = (Transform)Object.Instantiate(verticalPrefab,verticalPrefabRotationMatcher15.position,verticalPrefabRotationMatcher15.rotation);
                extraVerticals15_zoom.Add(extraNode);
                extraNode.parent = verts_15_zoom_parent;

                float zoomLineX =  extraNode.localPosition.x+increment15*2*extraVerticals15_zoom.Count;
                Vector3 zoomLinePos = extraNode.localPosition;
                zoomLinePos.x = zoomLineX;
                extraNode.localPosition =  zoomLinePos;
                extraNode.gameObject.layer = zoomCam;
            }
        }
        else//remove small
        {
            // amount 0 also lands here and removes nothing, because every range below is empty. A
            // shrink larger than the number of extra cells is skipped entirely, cells and lines
            // alike.
            if(extraNodes15.Count >= -amount)
            {
                // Destroy only schedules removal, and Count does not change until RemoveRange
                // below, so the loop bounds stay fixed while it runs.
                for(i = extraNodes15.Count + amount; i < extraNodes15.Count; i++) {
                    Object.Destroy(extraNodes15[i].gameObject,0);
                }
                extraNodes15.RemoveRange(extraNodes15.Count + amount, -amount);

                int lineIndex;
                for(lineIndex = (int)(extraVerticals15_main.Count + amount*0.5f); lineIndex < extraVerticals15_main.Count; lineIndex++) {
                    Object.Destroy(extraVerticals15_main[lineIndex].gameObject,0);
                }
                for(lineIndex = (int)(extraVerticals15_zoom.Count + amount*0.5f); lineIndex < extraVerticals15_zoom.Count; lineIndex++) {
                    Object.Destroy(extraVerticals15_zoom[lineIndex].gameObject,0);
                }

                // These come after both destroy loops because each start index is computed from
                // Count; removing first would change which entries the loops reach.
                extraVerticals15_main.RemoveRange((int)(extraVerticals15_main.Count + amount*0.5f), Mathf.CeilToInt(-amount*0.5f));
                extraVerticals15_zoom.RemoveRange((int)(extraVerticals15_zoom.Count + amount*0.5f), Mathf.CeilToInt(-amount*0.5f));
                    
            }
        }
    }


    /// <summary>
    /// Same scheme as buildExtraMesh15 for size 20, but amount is first scaled to two thirds and
    /// truncated toward zero: 3 becomes 2, 4 becomes 2 (from 2.67), and -3 becomes -2. Line pairs
    /// come at three per four cells.
    /// </summary>
    public virtual void buildExtraMesh20(int amount) {
        amount = (int)(amount/1.5f);
        int i;
        int j;
        if(amount > 0)//build big
        {
            for(i = 0; i < amount; i++) {
                extraNode = (Transform)Object.Instantiate(TwentyNotePrefab,TwentyExtrasHolder.position,TwentyExtrasHolder.rotation);
                    extraNode.parent = TwentyExtrasHolder;

                    float cellX =  extraNode.localPosition.x+increment20*extraNodes20.Count;
                Vector3 cellPos = extraNode.localPosition;
                        cellPos.x = cellX;
                    extraNode.localPosition =  cellPos;
                extraNodes20.Add(extraNode);

            }

            // Scaled amount 2 gives a bound of 1.5, so j runs 0 and 1; scaled amount 4 gives 3
            // line pairs.
            for(j = 0; j < amount*0.75f; j++) {
                extraNode = (Transform)Object.Instantiate(verticalPrefab,verticalPrefabRotationMatcher20.position,verticalPrefabRotationMatcher20.rotation);
                extraVerticals20_main.Add(extraNode);
                extraNode.parent = verts_20_main_parent;
                extraNode.gameObject.layer = mainOnly;

                // Lines are spaced increment20*4/3 apart, three lines across four cells. The first
                // extra line is already one spacing in because it was added to the list before
                // this offset was computed.
                float mainLineX =  extraNode.localPosition.x+increment20*(4f/3f)*extraVerticals20_main.Count;
                Vector3 mainLinePos = extraNode.localPosition;
                mainLinePos.x = mainLineX;
                extraNode.localPosition =  mainLinePos;

                extraNode = (Transform)Object.Instantiate(verticalPrefab,verticalPrefabRotationMatcher20.position,verticalPrefabRotationMatcher20.rotation);
                extraVerticals20_zoom.Add(extraNode);
                extraNode.parent = verts_20_zoom_parent;

                float zoomLineX =  extraNode.localPosition.x+increment20*(4f/3f)*extraVerticals20_zoom.Count;
                Vector3 zoomLinePos = extraNode.localPosition;
                zoomLinePos.x = zoomLineX;
                extraNode.localPosition =  zoomLinePos;
                extraNode.gameObject.layer = zoomCam;
            }
        }
        else//remove small
        {
            // The check uses the scaled amount, so it counts cells of this size after the
            // two-thirds scaling.
            if(extraNodes20.Count >= -amount)
            {
                for(i = extraNodes20.Count + amount; i < extraNodes20.Count; i++) {
                    Object.Destroy(extraNodes20[i].gameObject,0);
                }
                extraNodes20.RemoveRange(extraNodes20.Count + amount, -amount);

                int lineIndex;
                for(lineIndex = (int)(extraVerticals20_main.Count + amount*0.75f); lineIndex < extraVerticals20_main.Count; lineIndex++) {
                    Object.Destroy(extraVerticals20_main[lineIndex].gameObject,0);
                }
                for(lineIndex = (int)(extraVerticals20_zoom.Count + amount*0.75f); lineIndex < extraVerticals20_zoom.Count; lineIndex++) {
                    Object.Destroy(extraVerticals20_zoom[lineIndex].gameObject,0);
                }

                extraVerticals20_main.RemoveRange((int)(extraVerticals20_main.Count + amount*0.75f), Mathf.CeilToInt(-amount*0.75f));
                extraVerticals20_zoom.RemoveRange((int)(extraVerticals20_zoom.Count + amount*0.75f), Mathf.CeilToInt(-amount*0.75f));
                    
            }
        }
    }
}
