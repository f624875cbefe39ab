/*
 * Renders the current strip as a grayscale printable image, saves it as a JPEG in a
 * MusicBoxComposer folder, and passes the result to a PDF writer. A second coroutine loads a strip
 * whose key follows the '?' in a URL. SaveJPG fills one int per pixel, band by band, in this
 * order: borders, artwork copied from textures, grid lines, pin-line numbers and finally note
 * circles. It then encodes the buffer across several frames while the status text shows progress.
 * The strip size read from TouchManager (15, 20 or 30) picks the layout constants. Labels and
 * notes use the same reversed band index, so time zero lands in the last band of the buffer.
 * LoadStripFromURL finishes the web load before it sets up buttons and pins, and only then may
 * autoplay start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public partial class AudioManager : MonoBehaviour
{
    
	/// <summary>
	/// Must be run with StartCoroutine, because it yields while the encoder works and again after
	/// writing, so the file appears only several frames after the call. filename carries no
	/// extension: ".jpg" is appended here, and the same bare name goes to the PDF writer.
	/// </summary>
	public IEnumerator SaveJPG (string filename)
    {
        // The strip size is read once, and every branch below compares against this local copy, so
        // a change to TouchManager.currentStripSize during the encoding frames does not affect
        // this export.
        int currentStripSize = TouchManager.currentStripSize;
        string fpath= string.Empty;
        // Mac store builds write under the user's Music folder and all other builds under the
        // Personal folder. Both paths end with a slash so that filename can be appended directly.
        if (touchManager.isMacStore) 
            fpath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyMusic)+"/MusicBoxComposer/";
        else
            fpath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal)+"/MusicBoxComposer/";
        // The folder must exist before File.WriteAllBytes below, which throws when the directory
        // is missing.
        if (!System.IO.Directory.Exists (fpath))
            System.IO.Directory.CreateDirectory (fpath);
        string path = fpath + filename + ".jpg";
        // The clamp keeps the length at least 0.01, so an empty strip still yields one band. It
        // also caps the length at the strip's own length and at 260 units (465 for larger sizes),
        // which limits the image to ten bands.
        float stripLength=0;  //Endtimerangeclamped from the touch manager.
        int stripsInThisJPG = 1;
        // Size 15 bands hold 26 time units. For example, a length of 60 gives 60/26.0001 ≈ 2.31,
        // which rounds up to 3 bands, and the cap of 260 gives 9.99996, which rounds up to 10.
        if (currentStripSize == 15) {
            stripLength = Mathf.Clamp(getEndTimeRangeClamped()-0.25f, 0.01f, Mathf.Min(currentStrip.stripLength, 260));
            stripsInThisJPG = Mathf.CeilToInt (stripLength / (26.0001f));
        } else {
            // Larger sizes hold 46.5 units per band. A length of 93 gives 93/46.50001 ≈ 1.99999,
            // which rounds up to 2 bands, and the cap of 465 gives 10.
            stripLength = Mathf.Clamp(getEndTimeRangeClamped()-0.25f, 0.01f, Mathf.Min(currentStrip.stripLength, 465));
            stripsInThisJPG = Mathf.CeilToInt (stripLength / (46.50001f));
        }

         // These defaults are the size 15 layout: 2868 px wide, 248 px per band, and a grid from x
         // 220 to 2716. timeIncrement is 2496/26 = 96 px per time unit.
         int TEX_WIDTH = 2868;
         int gridLeft = 220;
         int gridRight = 2716;
         int gridBottom = 39;
         int gridTop = 208;
         int SINGLE_STRIP_HEIGHT = 248;
         int TEX_FULLHEIGHT = SINGLE_STRIP_HEIGHT*stripsInThisJPG;
         float pitchCount = 25.0f;
         int pitchIncrement = (int)((gridTop - gridBottom)/pitchCount);
         int timeIncrement = (int)((gridRight-gridLeft)/26);
         
		Vector2 circleMidPoint = new Vector2();
        // Sizes 20 and 30 share a wider band of 4762 × 423 px. Setting gridRight to 4684 keeps
        // timeIncrement at (4684−220)/46.5 = 96 px, the same as size 15, so the note x formula
        // below uses one scale for every size.
        if (currentStripSize == 20)
        {
            TEX_WIDTH = 4762;
            SINGLE_STRIP_HEIGHT = 423;
            TEX_FULLHEIGHT = SINGLE_STRIP_HEIGHT*stripsInThisJPG;
            gridRight = 4_684;
            gridBottom = 37;
            gridTop = 385;
            pitchCount = 34f;
            pitchIncrement = (int)((gridTop - gridBottom)/pitchCount);
            timeIncrement = (int)((gridRight - gridLeft) / 46.5f);
        }
        else if (currentStripSize == 30)
        {
            TEX_WIDTH = 4762;
            SINGLE_STRIP_HEIGHT = 423;
            TEX_FULLHEIGHT = SINGLE_STRIP_HEIGHT*stripsInThisJPG;
            gridRight = 4_684;
            gridBottom = 37;
            gridTop = 385;
            pitchCount = 29f;
            pitchIncrement = (int)((gridTop - gridBottom)/pitchCount);
            timeIncrement = (int)((gridRight - gridLeft) / 46.5f);
        }

        // The buffer holds one gray level per pixel, from 0 (black) to 255 (white), in row-major
        // order: pixel (x, y) of band s sits at x + (y + s·SINGLE_STRIP_HEIGHT)·TEX_WIDTH. Ten
        // bands at size 20 need 4762 × 4230 ≈ 20.1 million ints, and every pixel starts white.
        int[] values = new int[TEX_WIDTH * TEX_FULLHEIGHT];
        int backgroundColor = 255;
        for (int k = 0; k < TEX_WIDTH * TEX_FULLHEIGHT; k++) {
            values [k] = backgroundColor;
        }

		// Holds the band index of the note currently being drawn and is recomputed for each note.
		int stripRow = 0;
        bool anyIllegal = false;
        // The number of time units per band. It is used below to reject notes that fall after the
        // last band in this image.
        float stripSpan = 26.0001f;
        if (currentStripSize > 15)
            stripSpan = 46.5001f;
        // blackpin (0) is used for note circles and for every fourth vertical line. blackpinedge
        // (180) is the mid gray used for the borders and the rest of the grid.
        int blackpin = 0; // IMPORTANT. Do not make this bigger than 140ish, or the JPEG encoding will cause artifacts near the pins.
        int blackpinedge = 180;

        // Draw edges in black maybe
        for (int s = 0; s < stripsInThisJPG; s++) {
            for (int i = 0; i < TEX_WIDTH; i++) {
                values [i+(s*SINGLE_STRIP_HEIGHT*TEX_WIDTH)] = blackpinedge;
            }
            for (int i = 0; i < TEX_WIDTH; i++)
                values [i + (SINGLE_STRIP_HEIGHT-1) * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
            for (int i = 0; i < SINGLE_STRIP_HEIGHT; i++) {
                values [i * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
            }
            for (int i = 0; i < SINGLE_STRIP_HEIGHT; i++) {
                values [i * TEX_WIDTH + TEX_WIDTH - 1 + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
            }
        }

        // The label of the first numbered line in the band being drawn. It grows after each band
        // so that numbering continues from band to band.
        int linenumbers = 1;

        if (currentStripSize == 15)
        {
                for (int s = 0; s < stripsInThisJPG; s++)
                {
                    // Copies the arrow texture with its corner at (22, 73). Only the red channel
                    // is read and scaled to 0..255, so every texture copied in this method is
                    // treated as grayscale.
                    for (int i = 22; i < 22 + arrowForStrip.width; i++)
                    {
                        for (int j = 73; j < 73 + arrowForStrip.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(arrowForStrip.GetPixel(i - 22, j - 73).r * 255);
                        }
                    }

                    // Copies the instructions image aligned to the right edge: its last column is
                    // TEX_WIDTH−2, one pixel inside the border column. It starts at row 1, just
                    // past the border row 0.
                    for (int i = TEX_WIDTH-instructions_15.width-1; i < TEX_WIDTH-1; i++)
                    {
                        for (int j = 1; j < 1 + instructions_15.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(instructions_15.GetPixel(i-(TEX_WIDTH-instructions_15.width-1), j - 1).r * 255);
                        }
                    }


                    // Draws fifteen horizontal lines at rows 40, 52, …, 208, 12 px apart, across x
                    // 220..2716.
                    for (int i = 220; i < 2717; i++)
                    { // Horizontal lines at the end
                        for (int k = 0; k < 15; k++)
                        {
                            values[i + (40 + k * 12) * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        }
                    }

                    {
                        // Draws 53 vertical lines, 48 px apart, from x 220 to 220+48·52 = 2716
                        // over rows 40..207. Every fourth line is 192 px, or 2 time units at 96
                        // px, after the previous one and is drawn black; the others are gray.
                        for (int i = 0; i < 53; i++)
                        {
                            for (int j = 40; j < 208; j++)
                            {
                                if (i % 4 == 0)
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpin;
                                else
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                            }
                        }
                        // Labels each black line. i/4 runs from 0 to 13, so a band shows
                        // linenumbers through linenumbers+13. Each digit is a 7×13 glyph read from
                        // stripnumbers at x = 7·digit and drawn at rows 22..34, starting 2 px
                        // right of its line. Numbers of 1000 or more get no label.
                        for (int i = 0; i < 53; i++)
                        {
                            if (i % 4 == 0)
                            {
                                int lineNumber = i / 4 + linenumbers;
                                int posindex = 22;
                                if (lineNumber < 10)
                                {
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            // Labels are written into band stripsInThisJPG−s−1,
                                            // not band s. The grid is identical in every band, but
                                            // the numbering that starts at 1 must land in the last
                                            // band, which is where notes earlier than one span are
                                            // drawn (see stripRow below).
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * lineNumber), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 100)
                                {
                                    // For example, 27 gives units 7 and tens 2. The tens glyph is
                                    // drawn at the line and the units glyph 7 px to its right.
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * units), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 1000)
                                {
                                    // For 123 this gives hunds = 1, tens = 2 and units = 3, drawn
                                    // left to right at offsets 0, 7 and 14.
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10 % 10;
                                    int hunds = (lineNumber - tens * 10 - units) / 100;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * hunds), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 14) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * units), k).r) * 255));
                                        }
                                    }
                                }
                            }
                        }
                        // Floor(13.25) is 13, so a band labelled 1..14 is followed by one labelled
                        // 14..27. The last line of a band and the first line of the next share a
                        // label, because 13 steps of 2 units equal the 26-unit band.
                        linenumbers += (int)Mathf.Floor(13.25f);
                    }
                }
        }
        else if (currentStripSize == 20)
        {
            // Instructions for 20 note size
            // Horizontal lines at the end
                for (int s = 0; s < stripsInThisJPG; s++)
                {
                    // At size 20 the arrow sits at row 157, and instructions_20 is right-aligned
                    // with a 5 px margin.
                    for (int i = 22; i < 22 + arrowForStrip.width; i++)
                    {
                        for (int j = 157; j < 157 + arrowForStrip.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(arrowForStrip.GetPixel(i - 22, j - 157).r * 255);
                        }
                    }

                    for (int i = TEX_WIDTH-instructions_20.width-5; i < TEX_WIDTH-5; i++)
                    {
                        for (int j = 1; j < 1 + instructions_20.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(instructions_20.GetPixel(i-(TEX_WIDTH-instructions_20.width-5), j - 1).r * 255);
                        }
                    }


                    // Draws twenty horizontal lines from row 37 to row 385. Their spacing
                    // alternates between 18 and 19 px, so each row is listed individually rather
                    // than computed.
                    for (int i = 220; i < 4684; i++)
                    {
                        values[i + 37 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 56 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 74 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 92 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 111 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 129 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 147 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 166 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 184 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 202 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 220 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 239 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 257 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 275 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 293 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 311 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 330 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 348 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 366 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        values[i + 385 * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                    }


                    {
                        // Draws 94 vertical lines, 48 px apart, from x 220 to 220+48·93 = 4684
                        // over rows 37..385. As at size 15, every fourth line is black.
                        for (int i = 0; i < 94; i++)
                        {
                            for (int j = 37; j < 386; j++)
                            {
                                if (i % 4 == 0)
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpin;
                                else
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                            }
                        }

                        // Here i/4 runs from 0 to 23, so each band gets 24 labels. The digit
                        // handling matches the size 15 branch.
                        for (int i = 0; i < 94; i++)
                        {
                            if (i % 4 == 0)
                            {
                                int lineNumber = i / 4 + linenumbers;
                                int posindex = 22;
                                if (lineNumber < 10)
                                {

                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * lineNumber), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 100)
                                {
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * units), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 1000)
                                {
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10 % 10;
                                    int hunds = (lineNumber - tens * 10 - units) / 100;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * hunds), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 14) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 *  units), k).r) * 255));
                                        }
                                    }
                                }
                            }
                        }
                        // Floor(23.5) is 23, so with linenumbers starting at 1 the first band
                        // shows 1..24 and the next band starts again at 24.
                        linenumbers += (int)Mathf.Floor(23.5f); ;
                    }
                }
        }
        else if (currentStripSize == 30)
        {
            // Instructions for 30 note size
            // Horizontal lines at the end
                for (int s = 0; s < stripsInThisJPG; s++)
                {
                    // Size 30 reuses the size 20 arrow position, the instructions_20 image and the
                    // same vertical grid.
                    for (int i = 22; i < 22 + arrowForStrip.width; i++)
                    {
                        for (int j = 157; j < 157 + arrowForStrip.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(arrowForStrip.GetPixel(i - 22, j - 157).r * 255);
                        }
                    }

                    for (int i = TEX_WIDTH - instructions_20.width - 5; i < TEX_WIDTH - 5; i++)
                    {
                        for (int j = 1; j < 1 + instructions_20.height; j++)
                        {
                            values[i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = (int)(instructions_20.GetPixel(i - (TEX_WIDTH - instructions_20.width - 5), j - 1).r * 255);
                        }
                    }

                    // Draws thirty evenly spaced lines at rows 37, 49, …, 37+12·29 = 385. This is
                    // the same span as size 20, but with a constant step.
                    for (int i = 220; i < 4684; i++)
                    {
                        for (int k = 0; k < 30; k++)
                        {
                            values[i + (37 + k * 12) * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                        }
                    }

                    {
                        for (int i = 0; i < 94; i++)
                        {
                            for (int j = 37; j < 386; j++)
                            {
                                if (i % 4 == 0)
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpin;
                                else
                                    values[220 + 48 * i + j * TEX_WIDTH + s * SINGLE_STRIP_HEIGHT * TEX_WIDTH] = blackpinedge;
                            }
                        }
                        for (int i = 0; i < 94; i++)
                        {
                            if (i % 4 == 0)
                            {
                                int lineNumber = i / 4 + linenumbers;
                                int posindex = 22;
                                if (lineNumber < 10)
                                {
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * lineNumber), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 100)
                                {
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * units), k).r) * 255));
                                        }
                                    }
                                }
                                else if (lineNumber < 1000)
                                {
                                    int units = lineNumber % 10;
                                    int tens = (lineNumber - units) / 10 % 10;
                                    int hunds = (lineNumber - tens * 10 - units) / 100;
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * hunds), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 7) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * tens), k).r) * 255));
                                        }
                                    }
                                    for (int j = 0; j < 7; j++)
                                    {
                                        for (int k = 0; k < 13; k++)
                                        {
                                            values[(222 + 48 * i + 14) + (posindex + k) * TEX_WIDTH + j + ((stripsInThisJPG - s - 1) * SINGLE_STRIP_HEIGHT * TEX_WIDTH)] = (int)(((float)(stripnumbers.GetPixel((j + 7 * units), k).r) * 255));
                                        }
                                    }
                                }
                            }
                        }
                        linenumbers += (int)Mathf.Floor(23.5f); ;
                    }
                }
        }

        // Applies only to the larger sizes and holds the half-unit shift for the current note.
        float timeOffset = 0;
        // Every circle is written in the same black, so the order in which notes are drawn does
        // not change the image.
        foreach (Note thisnote in currentStrip.noteArray)
        {
            if (thisnote.isDeleted)
                continue;
            if (!thisnote.isActive)
                continue;
            float notetime = thisnote.time;

            if (currentStripSize == 15)
            {
            }
            else
            {
                // For example, time 50 gives floor(50/46.0001) = 1, so it gains 0.5 and becomes
                // 50.5, which the band math below places 4 units into band 1. Time 46.0 gets no
                // shift and stays in band 0.
                timeOffset = 0.5f * Mathf.FloorToInt(thisnote.time / 46.0001f); // We need to either subtract 13 more for every 26 at 15 note size, or half a pixel
                notetime = notetime + timeOffset;
            }

            // Skips notes that fall after the bands in this image or after the strip's length
            // (with a 0.001 tolerance), so the clamped end time above also limits which notes are
            // drawn.
            if (notetime < stripSpan * stripsInThisJPG && notetime <= currentStrip.stripLength + 0.001f)
            {
                // pngNote's pixel offset is measured from gridBottom. Adding
                // stripRow·SINGLE_STRIP_HEIGHT next moves the circle into its band.
                circleMidPoint.y = pngNote(thisnote.pitch, currentStripSize)+gridBottom;
                // The band index counts down from the last band. For example, at size 15 with 3
                // bands, notetime 30 gives floor(30/26.0001) = 1, so stripRow = 3−1−1 = 1.
                if (currentStripSize == 15)
                    stripRow = stripsInThisJPG - Mathf.FloorToInt(notetime / 26.0001f) - 1;
                else
                    stripRow = stripsInThisJPG - Mathf.FloorToInt(notetime / 46.5001f) - 1;
                circleMidPoint.y += stripRow * SINGLE_STRIP_HEIGHT;
                // x is the time within the band times 96 px, plus 220. For example, notetime 30
                // gives (30−26)·96+220 = 604. Larger sizes subtract 46.5 per band instead, so 50.5
                // gives (50.5−46.5)·96+220, which is also 604.
                if (currentStripSize == 15)
                    circleMidPoint.x = (notetime - Mathf.FloorToInt(notetime / (26.0001f)) * (26)) * timeIncrement + gridLeft;
                else
                    circleMidPoint.x = (notetime - Mathf.FloorToInt(notetime / (46.5001f)) * (46.5f)) * timeIncrement + gridLeft;
                if (thisnote.isIllegal)
                    anyIllegal = true;
                if (thisnote.isSharpNote)
                    anyIllegal = true;

                // Stamps a circle: each circleTex pixel whose red value is below 0.5 turns black,
                // and lighter pixels leave the grid underneath unchanged. The −6 offsets put
                // texture pixel (6, 6) on the midpoint.
                for (int i = 0; i < circleTex.width; i++) {
                    for (int j = 0; j < circleTex.height; j++) {
                        if (circleTex.GetPixel(i, j).r >= 0.5f)
                            continue;
                        values[(int)(circleMidPoint.x - 6 + i + ((circleMidPoint.y-6 + j) * TEX_WIDTH))] = blackpin;
                    }
                }

                // A note at the very end of a band is also drawn a second time at gridLeft of band
                // stripRow−1, which is the next band in time, using the circleTexHole shape. At
                // size 15 the threshold is 25.99·96+220 ≈ 2715.0, so notetime 26 (band 0, x 2716)
                // qualifies. The stripRow > 0 check requires that a next band exists in this
                // image.
                if (currentStripSize == 15) {
                    if (circleMidPoint.x>25.99f*timeIncrement+gridLeft && stripRow > 0)
                    {
                        circleMidPoint.x = gridLeft;
                        circleMidPoint.y -= SINGLE_STRIP_HEIGHT;
                        for (int i = 0; i < circleTex.width; i++)
                        {
                            for (int j = 0; j < circleTex.height; j++)
                            {
                                if (circleTexHole.GetPixel(i, j).r >= 0.5f)
                                    continue;
                                values[(int)(circleMidPoint.x - 6 + i + ((circleMidPoint.y - 6 + j) * TEX_WIDTH))] = blackpin;
                            }
                        }
                    }
                } else if (circleMidPoint.x > 45.999f * timeIncrement + gridLeft && stripRow > 0)
                {
                    circleMidPoint.x = gridLeft;
                    circleMidPoint.y -= SINGLE_STRIP_HEIGHT;
                    for (int i = 0; i < circleTex.width; i++)
                    {
                        for (int j = 0; j < circleTex.height; j++)
                        {
                            if (circleTexHole.GetPixel(i, j).r >= 0.5f)
                                continue;
                            values[(int)(circleMidPoint.x - 6 + i + ((circleMidPoint.y - 6 + j) * TEX_WIDTH))] = blackpin;
                        }
                    }
                }
            }
        }

        JPGEncoder encoder = null;

        // The encoder takes the gray buffer, the image dimensions and 80f. It is polled below
        // through isDone and percentDone, once per frame.
        encoder = new JPGEncoder (values, TEX_WIDTH, TEX_FULLHEIGHT, 80f);
        // The original status text is kept so that each frame replaces the percentage suffix
        // instead of appending to the previous one.
        string originalText = touchManager.statusText.text;
        byte [] bytes= null;
        while (!encoder.isDone) {
            touchManager.statusText.text = originalText + " - " + encoder.percentDone + "%";
            yield return null;
        }
        // Bytes are read only after the loop has seen isDone.
        bytes = encoder.GetBytes ();

        // Overwrites any existing file at this path with the same name.
        System.IO.File.WriteAllBytes (path, bytes);
        yield return null;

        // writpdf receives the bare name, the image path, the folder, the encoded bytes and the
        // layout (width, height, strip size and band count). createPDF is started but not awaited,
        // so this method continues to its cleanup while the PDF coroutine runs.
        writpdf.filenamer = filename; // No ext
        writpdf.imagepath = path;
        writpdf.filepath=fpath;
        writpdf.imagebytes = bytes;
        writpdf.texwidth=TEX_WIDTH;
        writpdf.texheight=TEX_FULLHEIGHT;
        writpdf.stripsize=currentStripSize;
        writpdf.numstripsinimage=stripsInThisJPG;
        StartCoroutine(writpdf.createPDF());

        // The large buffers are dropped from the locals, and one more frame passes before the
        // forced collection runs.
        values = null;
        bytes = null;
        encoder = null;
        yield return null;
        System.GC.Collect();
    }

    /// <summary>
    /// Uses the text after the first '?' in inputURL as the strip key; for "a?b?c" the key is "b".
    /// A URL without '?' does nothing. Otherwise the edit and close controls are hidden, the strip
    /// is loaded, and buttons and pins are set up, strictly in that order.
    /// </summary>
    public IEnumerator LoadStripFromURL(string inputURL)
    {
        string[] urlParts = inputURL.Split(new char[] { '?' });
        if (urlParts.Length > 1) {
            string gottenKey = urlParts[1];

            // The key is recorded before the load starts.
            touchManager.lastUniqueKeyLoaded = gottenKey;

            touchManager.playerCameraScript.editButton.transform.parent.gameObject.SetActive(false);
            touchManager.playerCameraScript.closeButton.gameObject.SetActive(false);
            // Waits for the whole web load, so InitButtons and setupPins run only once it has
            // finished.
            yield return StartCoroutine(LoadStripFromWeb(gottenKey));
            yield return touchManager.playerCameraScript.InitButtons();
            yield return touchManager.playerCameraScript.setupPins();
            // Kickstart autoplay or other
            if (touchManager.audioManager.currentStrip.autoPlayPublish == 1) {
                yield return new WaitForSeconds(0.5f);
                touchManager.doTimelinePlay = true;
                StartCoroutine (touchManager.PlayTimeline ());
            }
        }
    }
}
