/*
 * Exports the current strip's notes in two forms: a MIDI file, and a printable strip image that is
 * encoded as JPEG and then passed on to the PDF writer. Both exports write into a MusicBoxComposer
 * folder, which sits under the Music folder when touchManager.isMacStore is set and under the
 * Personal folder otherwise. Both read TouchManager.currentStripSize to choose a layout, and both
 * skip deleted and inactive notes. SavePNG is a coroutine and must be run with StartCoroutine,
 * because it spreads the encoding over several frames. pngNote supplies the vertical offset for
 * each pitch index.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class AudioManager : MonoBehaviour {

	/// <summary>
	/// Builds a fresh MIDI file on track 0 from currentStrip, overwrites any file of the same name,
	/// opens the folder in the OS shell and returns true; IO exceptions are not caught here.
	/// </summary>
	public virtual bool SaveMIDI (string filename)   {
		bool isTrue = true;
		var whichStrip = TouchManager.currentStripSize;
		var filePath = "";
		// The folder is created on demand, so the first export on a machine works without any
		// setup.
		if (touchManager.isMacStore) filePath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic) + "/MusicBoxComposer/";
		else filePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/MusicBoxComposer/";
		if (!System.IO.Directory.Exists(filePath)) System.IO.Directory.CreateDirectory(filePath);
		var fileName = filePath + filename + ".mid";

		// MyMIDI is replaced on every call, so notes from an earlier export never carry over.
		MyMIDI = new MIDIFile(1, true, true);
		
		int track = 0, channel = 0;
		float time = 0;
		int tempo = 120;
		
		string trackName = filename;
		MyMIDI.addTrackName(track, time, trackName);
		MyMIDI.addTempo(track, time, tempo);

		int ticksPerQuarter = 960;
		// This works out to 960 / 480 = 2.0, which doubles each note's time before it is divided
		// by the tempo.
		float factorMidi = ticksPerQuarter/480.0f;

		int instrument = 10;
		
		MyMIDI.addProgramChange(track, channel, time, instrument);

		// count used number of notes
		int[] usedNoteArray = new int[ 25 ];
		int numUsedNotes = 0;
		int[] notesArray;
		// Maps a strip pitch index to a MIDI note number: index 0 is note 68 on a 15 strip and
		// note 60 on a 20 strip, and every other size uses the irregular list that starts 53, 55;
		// a pitch index past the end of the chosen array throws IndexOutOfRangeException.
		if (whichStrip == 15) notesArray = new int[]{68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99};
		else if (whichStrip == 20) notesArray = new int[]{60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99};
		else notesArray = new int[]{53, 55, 60, 62, 64, 65, 67, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 91, 93};

		// Only notes that are active and not deleted are exported; the same filter is used in
		// SavePNG.
		foreach (Note tempNote in currentStrip.noteArray){
			if (tempNote.isDeleted == isTrue) continue;
			if (tempNote.isActive == false) continue;

			float timeTemp = tempNote.time;
			numUsedNotes += 1;

			int noteIndex = 0;
			int notePitch = notesArray[tempNote.pitch];
			
			// Example: a note at time 30 with beatsPerMinute 120 starts at 0.1 + 30 * 2.0 / 120 =
			// 0.6; every note gets the fixed duration 2.0 and velocity 100.
			float noteStart = 0.1f + timeTemp * factorMidi / currentStrip.beatsPerMinute;
			float noteDuration = 2.0f;
			int noteVelocity = 100;
			
			MyMIDI.addNote(track, noteIndex, notePitch, noteStart, noteDuration, noteVelocity);
			
		}
		
		// Write MIDI file
		System.IO.FileStream outStream = System.IO.File.Open(fileName, System.IO.FileMode.Create );
		// FileMode.Create replaces an existing file, and the stream is closed right after writing
		// so the file is released before the shell opens the folder.
		MyMIDI.writeFile( outStream );
		outStream.Close();
		
		outStream = null;

		// With UseShellExecute set, starting a folder path opens it in the system file browser
		// rather than running anything.
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filePath) { UseShellExecute = true });


		return true;
	}
	
	/// <summary>
	/// Renders every strip needed for the song into one grey-level pixel buffer and encodes it
	/// across frames while showing progress. It then saves the image and starts the PDF coroutine
	/// with the image data.
	/// </summary>
	public virtual IEnumerator  SavePNG (string filename)   {
		bool isTrue = true;
		var whichStrip = TouchManager.currentStripSize;
		var filePath = "";
		if (touchManager.isMacStore) filePath = Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic) + "/MusicBoxComposer/";
		else filePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/MusicBoxComposer/";
		if (!System.IO.Directory.Exists(filePath)) System.IO.Directory.CreateDirectory(filePath);
		// The file is given a .jpg extension because the bytes come from JPGEncoder.
		var fileName = filePath + filename + ".jpg";

		float lastTime;
		int numStripsRequired = 1;
		if (whichStrip == 15) {
			// Example for a 15 strip: an end time of 60.25 gives lastTime 60, and 60 / 26.0001
			// rounds up to 3 strips; the clamp to 260 (or to 465 for other sizes) caps the count
			// at 10.
			lastTime = Mathf.Clamp(getEndTimeRangeClamped() - 0.25f, 0.01f, Mathf.Min(currentStrip.stripLength, 260) );
			numStripsRequired = Mathf.CeilToInt( lastTime / 26.0001f);
		} else {
			lastTime = Mathf.Clamp(getEndTimeRangeClamped() - 0.25f, 0.01f, Mathf.Min(currentStrip.stripLength, 465) );
			numStripsRequired = Mathf.CeilToInt( lastTime / 46.50001f);
		}
		
		// These are the pixel geometry values for a 15 strip; Start and End bound the time axis,
		// and Bottom and Top bound the pitch rows.
		int texWidth = 2868;
		int Start = 220;
		int End = 2716;
		int Bottom = 39;
		int Top = 208;
		int stripHeight = 248;
		int texHeight = stripHeight*numStripsRequired;

		float pitchCount = 25f;
		int pitchIncrement = (int)((Top-Bottom)/pitchCount);
		// This gives 2496 / 26 = 96 pixels per time unit; the 20 and 30 layouts also come to
		// (int)(4464 / 46.5) = 96.
		int timeIncrement = (End - Start)/ 26;

		Vector2 notePos = new Vector2();
		// texHeight has to be recomputed here, because stripHeight changes after the first
		// calculation.
		if (whichStrip == 20) {
			texWidth = 4762;
			stripHeight = 423;
			texHeight = stripHeight*numStripsRequired;
			
			Start = 220;
			End = 4684;
			Bottom = 37;
			Top = 385;
			
			pitchCount = 34f;
			pitchIncrement = (int)((Top-Bottom)/pitchCount);
			timeIncrement = (int)((End - Start)/46.5f);
		} else if (whichStrip == 30) {
			texWidth = 4762;
			stripHeight = 423;
			texHeight = stripHeight*numStripsRequired;
			
			Start = 220;
			End = 4684;
			Bottom = 37;
			Top = 385;
			
			pitchCount = 29f;
			pitchIncrement = (int)((Top-Bottom)/pitchCount);
			timeIncrement = (int)((End - Start)/46.5f);
		}
		

		// The buffer is row-major with one 0–255 brightness value per pixel, so pixel (x, y) is at
		// x + y * texWidth, and strip s fills rows s * stripHeight up to (s + 1) * stripHeight -
		// 1.
		int[] pixels = new int[texWidth*texHeight];
		int white = 255;
		for (int k = 0; k < texWidth*texHeight; ++k) pixels[k] = white;

		int stripIndexFromBottom = 0;
		bool areAnyIllegal = false;
		// The span sets the last time that fits in the image, and notes beyond it are dropped in
		// the note loop.
		float stripSpan = 26.001f;
		if (whichStrip > 15) stripSpan = 46.5001f;

		int grey = 180;
		int black = 0;
		// Draws a one-pixel grey frame around each strip, using its top and bottom rows and its
		// left and right columns.
		for (sval = 0; sval < numStripsRequired; ++sval) {
			for (pval = 0; pval < texWidth; pval++) {// start and end pixel rows set as grey
				pixels[pval + (stripHeight-1)*texWidth + sval*stripHeight*texWidth] = grey;//top
				pixels[pval + sval*stripHeight*texWidth] = grey;//bottom
			}
			for (pval = 0; pval < stripHeight; pval++) {// start and end pixels columns sets as grey
				pixels[pval*texWidth + texWidth - 1 + sval*stripHeight*texWidth] = grey;//right
				pixels[pval*texWidth + sval*stripHeight*texWidth] = grey;//left
			}
		}
		int numincrement = 1;
		int heightoffset = 0;
		int lineNumber = 0;
		int units = 0;
		int tens = 0;
		int hunds = 0;
		if (whichStrip == 15) {
			for (sval = 0; sval < numStripsRequired; ++sval) {
				// Textures are copied from their red channel only, scaled to 0–255, with the
				// glyph's origin placed at pixel (22, 73) inside each strip.
				for (pval = 22; pval < 22 + arrowForStrip.width; pval++) {
					for (hv = 73; hv < 73 + arrowForStrip.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(arrowForStrip.GetPixel(pval-22,hv-73).r*255);
					}
				}
				// The instructions image sits against the right edge, leaving a one-pixel margin
				// so the grey frame column stays visible.
				for (pval = texWidth - instructions_15.width - 1; pval < texWidth-1; pval++) {
					for (hv = 1; hv < 1 + instructions_15.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(instructions_15.GetPixel(pval - (texWidth - instructions_15.width - 1),hv-1).r*255);
					}
				}
				// Fifteen grey pitch lines run 12 pixels apart, on rows 40 to 208, matching the
				// multiples of 12 that pngNote returns for this size.
				for (pval = 220; pval < 2717; pval++) {
					for (int val = 0; val < 15; val++) {
						pixels[pval + (40 + val*12)*texWidth + sval*stripHeight*texWidth] = grey;
					}
				} 
				for (hv = 0; hv < 53; hv++) {
					for (pval = 40; pval < 208; pval++) {
						if (hv%4==0) pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = black;
						else pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = grey;
					}
				}
				// Every black column gets a number, which gives 14 per strip because hv/4 runs
				// from 0 to 13.
				for (hv = 0; hv < 53; hv++) {
					if (hv%4==0) {//draw stripnumbers
					lineNumber = hv/4 + numincrement;
					heightoffset = 22;
					if (lineNumber < 10) {
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								// Each digit glyph is 7 by 13 pixels, and digit d is read from
								// column 7 * d of stripnumbers. The strip index is reversed, so
								// numbering starts in the last strip of the buffer, which is where
								// the earliest notes are placed.
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*lineNumber,nval).r*255);
							}
						}
					} else if (lineNumber < 100) {
						units = lineNumber % 10;
						// For a two-digit number such as 47, units is 7 and tens is (47 - 7) / 10
						// = 4; each later digit is shifted 7 pixels to the right.
						tens = (lineNumber - units)/10;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					} else if (lineNumber < 1000) {
						units = lineNumber % 10;
						tens = ((lineNumber - units)/10) % 10;
						// Example: 131 gives units 1, tens 3 and hunds 1. With at most 10 strips,
						// numbering tops out at 131 here and at 231 for the larger sizes, so three
						// digits are enough.
						hunds = lineNumber / 100;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*hunds,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 14 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					}
					}
				}
	
				// Adding 13 makes the next strip start on the number that ended the previous one:
				// strip 0 shows 1 to 14, and strip 1 shows 14 to 27.
				numincrement = (int)(numincrement + Mathf.Floor(13.25f));
			}
		} else if (whichStrip == 20) {
			for (sval = 0; sval < numStripsRequired; ++sval) {
				for (pval = 22; pval < 22 + arrowForStrip.width; pval++) {
					// Larger strips place the arrow higher, at row 157.
					for (hv = 157; hv < 157 + arrowForStrip.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(arrowForStrip.GetPixel(pval-22,hv-157).r*255);
					}
				}
				// On 20 and 30 strips the instructions image is inset 5 pixels from the right
				// edge.
				for (pval = texWidth - instructions_20.width - 5; pval < texWidth-5; pval++) {
					for (hv = 1; hv < 1 + instructions_20.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(instructions_20.GetPixel(pval - (texWidth - instructions_20.width - 5),hv-1).r*255);
					}
				}
				// These twenty row positions are Bottom (37) plus each distinct offset in the
				// 20-strip table in pngNote, so the notes sit on these lines.
				for (pval = 220; pval < 4684; pval++) {
					pixels[pval + 37*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 56*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 74*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 92*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 111*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 129*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 147*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 166*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 184*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 202*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 220*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 239*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 257*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 275*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 293*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 311*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 330*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 348*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 366*texWidth + sval*stripHeight*texWidth] = grey;
					pixels[pval + 385*texWidth + sval*stripHeight*texWidth] = grey;
				} 	
				// This draws 94 columns, 48 pixels apart, from 220 to 220 + 93 * 48 = 4684, which
				// is End.
				for (hv = 0; hv < 94; hv++) {
					for (pval = 37; pval < 386; pval++) {
						if (hv%4==0) pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = black;
						else pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = grey;
					}
				}
				// Here hv/4 runs from 0 to 23, so each strip carries 24 numbers; adding 23
				// afterwards makes adjacent strips share a boundary number.
				for (hv = 0; hv < 94; hv++) {
					if (hv%4==0) {//draw stripnumbers
					lineNumber = hv/4 + numincrement;
					heightoffset = 22;
					if (lineNumber < 10) {
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*lineNumber,nval).r*255);
							}
						}
					} else if (lineNumber < 100) {
						units = lineNumber % 10;
						tens = (lineNumber - units)/10;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					} else if (lineNumber < 1000) {
						units = lineNumber % 10;
						tens = ((lineNumber - units)/10) % 10;
						hunds = lineNumber / 100;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*hunds,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 14 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					}
					}
				}
				numincrement = (int)(numincrement + Mathf.Floor(23.5f));
			}
		} else if (whichStrip == 30) {
			for (sval = 0; sval < numStripsRequired; ++sval) {
				for (pval = 22; pval < 22 + arrowForStrip.width; pval++) {
					for (hv = 157; hv < 157 + arrowForStrip.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(arrowForStrip.GetPixel(pval-22,hv-157).r*255);
					}
				}
				for (pval = texWidth - instructions_20.width - 5; pval < texWidth-5; pval++) {
					for (hv = 1; hv < 1 + instructions_20.height; hv++) {
						pixels[pval + hv*texWidth + sval*stripHeight*texWidth] = (int)(instructions_20.GetPixel(pval - (texWidth - instructions_20.width - 5),hv-1).r*255);
					}
				}
				// Thirty lines run 12 pixels apart, on rows 37 to 385, which matches pngNote
				// returning pitch * 12 for this size.
				for (pval = 220; pval < 4684; pval++) {
					for (int val = 0; val < 30; val++) {
						pixels[pval + (37 + val*12)*texWidth + sval*stripHeight*texWidth] = grey;
					}
				} 
				for (hv = 0; hv < 94; hv++) {
					for (pval = 37; pval < 386; pval++) {
						if (hv%4==0) pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = black;
						else pixels[220 + 48*hv + pval*texWidth + sval*stripHeight*texWidth] = grey;
					}
				}
				for (hv = 0; hv < 94; hv++) {
					if (hv%4==0) {//draw stripnumbers
					lineNumber = hv/4 + numincrement;
					heightoffset = 22;
					if (lineNumber < 10) {
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*lineNumber,nval).r*255);
							}
						}
					} else if (lineNumber < 100) {
						units = lineNumber % 10;
						tens = (lineNumber - units)/10;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					} else if (lineNumber < 1000) {
						units = lineNumber % 10;
						tens = ((lineNumber - units)/10) % 10;
						hunds = lineNumber / 100;
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*hunds,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 7 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*tens,nval).r*255);
							}
						}
						for (pval = 0; pval < 7; pval++) {
							for (nval = 0; nval < 13; nval++) {
								pixels[222 + 48*hv + 14 + (heightoffset+nval)*texWidth + pval + (numStripsRequired - sval - 1)*stripHeight*texWidth] = (int)(stripnumbers.GetPixel(pval + 7*units,nval).r*255);
							}
						}
					}
					}
				}
				numincrement = (int)(numincrement + Mathf.Floor(23.5f));
			}
		}

		float noteTimeOffsetFloat = 0;
		foreach (Note note in currentStrip.noteArray) {
			if (note.isDeleted == isTrue) continue;
			if (note.isActive == false) continue;
			float notetime = note.time;
			if (whichStrip != 15 ) {
				// Raw time 46k + d is made to land d units into strip k. For example, time 50 gets
				// floor(50 / 46.0001) * 0.5 = 0.5 added, becoming 50.5, which is strip 1 at (50.5
				// - 46.5) * 96 + 220 = 604.
				noteTimeOffsetFloat = 0.5f*Mathf.FloorToInt(note.time/46.0001f);
				notetime += noteTimeOffsetFloat;
			}

			// Notes past the rendered strips or past the strip length are skipped, so they never
			// index outside the buffer.
			if (notetime > stripSpan*numStripsRequired+0.001f) continue;
			if (notetime > currentStrip.stripLength+0.001f) continue;
			
			notePos.y = pngNote(note.pitch, whichStrip) + Bottom;
			
			// Later times go into lower strip indices. With 3 strips, time 30 gives 3 - 1 - 1 = 1,
			// so the note's y moves up by one stripHeight.
			if (whichStrip == 15) stripIndexFromBottom = numStripsRequired - Mathf.FloorToInt(notetime / 26.0001f) - 1;
			else stripIndexFromBottom = numStripsRequired - Mathf.FloorToInt(notetime / 46.5001f) - 1;
			notePos.y += stripIndexFromBottom*stripHeight;
			// Example: time 30 on a 15 strip gives x = (30 - 26) * 96 + 220 = 604; because the
			// divisor is 26.0001, time 26 itself stays on the earlier strip at x = 2716.
			if (whichStrip == 15) notePos.x = (notetime-Mathf.FloorToInt(notetime / 26.0001f)*26)*timeIncrement+Start;
			else notePos.x = (notetime-Mathf.FloorToInt(notetime / 46.5001f)*46.500f)*timeIncrement+Start;
			
			// The flag is raised by a note marked illegal or by a sharp note.
			if (note.isIllegal == isTrue) areAnyIllegal = true;
			if (note.isSharpNote == isTrue) areAnyIllegal = true;

			for (int x = 0; x < circleTex.width; x++) {
				for (int y = 0; y < circleTex.height; y++) {
					// Dark pixels of circleTex are stamped with the glyph's corner 6 pixels left
					// of and below the note position.
					if ( circleTex.GetPixel(x, y).r < 0.5f) pixels[(int)(notePos.x - 6 + x + (notePos.y - 6 + y) * texWidth)] = black;
			}}
			if (whichStrip == 15) {
				// A note in the strip's last column, above 25.99 * 96 + 220 = 2715.04, is drawn
				// again with circleTexHole at Start of the strip holding the next time span. The
				// check on stripIndexFromBottom being greater than 0 keeps that copy from going
				// below row 0.
				if (notePos.x > 25.99f*timeIncrement+Start) {
					if (stripIndexFromBottom > 0) {
						notePos.x = Start;
						notePos.y -= stripHeight;
						for (int x = 0; x < circleTex.width; x++) {
							for (int y = 0; y < circleTex.height; y++) {
								if ( circleTexHole.GetPixel(x, y).r < 0.5f) pixels[(int)(notePos.x - 6 + x + (notePos.y - 6 + y) * texWidth)] = black;
						}}
					}
				}
			} else {
				if (notePos.x > 45.999f*timeIncrement+Start) {
					if (stripIndexFromBottom > 0) {
						notePos.x = Start;
						notePos.y -= stripHeight;
						for (int x = 0; x < circleTex.width; x++) {
							for (int y = 0; y < circleTex.height; y++) {
								if ( circleTexHole.GetPixel(x, y).r < 0.5f) pixels[(int)(notePos.x - 6 + x + (notePos.y - 6 + y) * texWidth)] = black;
						}}
					}
				}
			}
		}
		JPGEncoder encoder = null;
		byte[] bytes = null;
		// The encoder works incrementally, and the loop below yields one frame per pass until
		// isDone is set.
		encoder = new JPGEncoder(pixels, texWidth, texHeight, 80);

		// The original status text is saved so the percentage replaces the previous one each frame
		// instead of piling up.
		var startText = touchManager.statusText.text;
		while (!encoder.isDone) {
			touchManager.statusText.text = startText + " - " + encoder.percentDone + "%";
			yield return null;
		}
		
		bytes = encoder.GetBytes();

		// WriteAllBytes replaces any earlier image with the same name.
		System.IO.File.WriteAllBytes(fileName, bytes);

		yield return null;
		
		// All inputs are set before StartCoroutine, because Unity runs the coroutine up to its
		// first yield immediately.
		writpdf.filenamer = filename;
		writpdf.imagepath =fileName;
		writpdf.filepath = filePath;
		writpdf.imagebytes = bytes;
		writpdf.texwidth = texWidth;
		writpdf.texheight = texHeight;
		writpdf.stripsize = whichStrip;
		writpdf.numstripsinimage = numStripsRequired;
		
		StartCoroutine(writpdf.createPDF());
		
		// References are dropped and a collection is forced one frame later, to release the large
		// pixel and byte arrays.
		pixels = null;
		bytes = null;
		encoder = null;
		
		yield return null;
		
		System.GC.Collect();
	}

	/// <summary>
	/// Returns a pitch index's pixel offset above Bottom for the given strip size. The 15 and 20
	/// tables repeat values, so pairs such as indices 0 and 1 share a row. The 30 size uses evenly
	/// spaced 12-pixel rows, and any other size returns 0.
	/// </summary>
	public virtual float pngNote (int pitch, int whichStrip) {
		float noteY = 0f;
		if (whichStrip == 15) {
			// incrementArray is overwritten on every call, and a pitch index of 26 or more throws
			// IndexOutOfRangeException on this table, as does 35 or more on the 20 table.
			incrementArray = new int[]{0,0,12,12,24,36,36,48,48,60,60,72,84,84,96,96,108,120,120,132,132,144,144,156,168,168};
			noteY = incrementArray[pitch];
		} else if (whichStrip == 20) {
			incrementArray = new int[]{0,0,19,19,37,55,55,74,74,92,92,110,129,129,147,147,165,183,183,202,202,220,220,238,256,256,274,274,293,311,311,329,329,348,348};
			noteY = incrementArray[pitch];
		} else if (whichStrip == 30) {
			// Example: pitch 5 gives 60, which is row 37 + 60 = 97, the sixth grey line drawn for
			// a 30 strip.
			noteY = pitch*12;
		}
		return noteY;
	}
}
