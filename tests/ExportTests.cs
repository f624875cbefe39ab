// The export jobs (MIDI, WAV, JPEG+PDF), the upload and load by key through the strip server
// stand-in, and the registration check in front of the toolbar exports.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class ExportTests
{
	// Adds a note as a tap on the strip does, with the pitch rows placed one unit apart in z.
	internal static Note Add(AudioManager am, int pitch, float time)
	{
		// Every pitch row is placed at z equal to its index, so the z of the position given below
		// picks the row directly and time * xoffsetval gives x.
		for (int i = 0; i < am.pitchNodesArray.Length; i++) am.pitchNodesArray[i].localPosition = new Vector3(0, 0, i);
		return am.AddNoteByPosition(new Vector3(time * am.xoffsetval, 0, pitch), false, 0);
	}

	// Runs the coroutine on its owner, frame by frame, until it ends.
	internal static void Run(MonoBehaviour owner, IEnumerator job)
	{
		bool done = false;
		// The job is wrapped so that done turns true only after the job itself has finished,
		// including any routines it yields.
		owner.StartCoroutine(Then(job, () => done = true));
		// The loop polls for up to 3000 frames and sleeps 1 ms each time, giving background work
		// time to progress; it stops early when a logged line starts with "Exception", so a
		// failure is reported by NoExceptions instead of by a timeout on done.
		Harness.Until(() => { Thread.Sleep(1); return done || UnityEngine.Debug.Lines.Any(l => l.StartsWith("Exception")); }, 3000);
		Harness.NoExceptions();
		Assert.True(done);
	}
	/// <summary>
	/// Yielding an IEnumerator runs it as a nested coroutine, so end runs only once that job
	/// completes.
	/// </summary>
	static IEnumerator Then(IEnumerator job, Action end) { yield return job; end(); }

	[Fact]
	public void MidiHasOneNoteOnPerLiveNoteAtTheTablePitch()
	{
		AudioManager am = Harness.Start().audioManager;
		Add(am, 0, 1); Add(am, 4, 2); Add(am, 7, 3);
		// Of the five notes, one is deleted and one is inactive, so only the three at rows 0, 4
		// and 7 should become note-ons.
		Add(am, 2, 4).isDeleted = true;
		Add(am, 5, 5).isActive = false;
		am.SaveMIDI("Tune");

		byte[] d = File.ReadAllBytes(Harness.Documents("Tune.mid"));
		Assert.Equal("MThd", Encoding.ASCII.GetString(d, 0, 4));
		Assert.Equal(new byte[] { 0, 0, 0, 6, 0, 1, 0, 1, 0x03, 0xC0 }, d.Skip(4).Take(10));   // format 1, one track, 960 ticks
		Assert.Equal("MTrk", Encoding.ASCII.GetString(d, 14, 4));
		// The track length is the big-endian 32-bit value in bytes 18 to 21, and track data starts
		// at byte 22; the check that it ends exactly at the file's end shows one track fills the
		// rest of the file.
		int end = 22 + (d[18] << 24 | d[19] << 16 | d[20] << 8 | d[21]);
		Assert.Equal(d.Length, end);
		var ons = new System.Collections.Generic.List<int>();
		int status = 0;
		for (int p = 22; p < end;)
		{
			// A delta time is a variable-length number whose bytes with the top bit set are
			// followed by another byte.
			while ((d[p++] & 0x80) != 0) { }   // delta time
			// A meta event is FF, its type and a variable-length length; those bytes and the data
			// after them are skipped.
			if (d[p] == 0xFF) { p += 2; int len = 0; do len = len << 7 | d[p] & 0x7F; while ((d[p++] & 0x80) != 0); p += len; continue; }
			// A data byte below 0x80 keeps the previous status (running status), so the status
			// byte is read only when one is present.
			if (d[p] >= 0x80) status = d[p++];
			// A note-on with velocity 0 acts as a note-off, so it is not counted.
			if ((status & 0xF0) == 0x90 && d[p + 1] > 0) ons.Add(d[p]);
			// Program change and channel pressure carry one data byte; the other channel messages
			// carry two.
			p += (status & 0xF0) == 0xC0 || (status & 0xF0) == 0xD0 ? 1 : 2;
		}
		Assert.Equal(new[] { 68, 72, 75 }, ons);   // the 15-note table: row r sounds 68 + r
	}

	[Fact]
	public void RecordingWritesEveryAudioBufferIntoTheWav()
	{
		TouchManager tm = Harness.Start();
		Component saveAudio = tm.saveaud.GetComponent("SaveAudio");
		saveAudio.SendMessage("IsMacStore", false);
		saveAudio.SendMessage("StartRecord", "Rec");
		Harness.Frames(10);
		saveAudio.SendMessage("StopRecord");
		Harness.Frames(2);
		Harness.NoExceptions();

		byte[] d = File.ReadAllBytes(Harness.Documents("Rec.wav"));
		Assert.Equal("RIFF", Encoding.ASCII.GetString(d, 0, 4));
		// The RIFF size counts everything after its own 8-byte "RIFF" id and size field.
		Assert.Equal(d.Length - 8, BitConverter.ToInt32(d, 4));
		Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(d, 8, 8));
		Assert.Equal(new short[] { 1, 2 }, new[] { BitConverter.ToInt16(d, 20), BitConverter.ToInt16(d, 22) });   // PCM, stereo
		Assert.Equal(AudioSettings.outputSampleRate, BitConverter.ToInt32(d, 24));
		Assert.Equal(16, BitConverter.ToInt16(d, 34));
		Assert.Equal("data", Encoding.ASCII.GetString(d, 36, 4));
		// Samples per frame are the output rate times the frame time, rounded, times two channels,
		// and each sample takes 2 bytes. At 48000 Hz and 1/60 s that is 800 * 2 = 1600 samples,
		// 3200 bytes per frame and 32000 bytes for ten frames.
		int perFrame = (int)Math.Round(AudioSettings.outputSampleRate * Time.deltaTime) * 2;
		Assert.Equal(10 * perFrame * 2, BitConverter.ToInt32(d, 40));   // ten buffers of 16-bit stereo samples
	}

	[Fact]
	public void ImageExportWritesTheStripJpegAndOpensAPdfHoldingIt()
	{
		AudioManager am = Harness.Start().audioManager;
		// A 30-note strip two paper strips long, with a hole on the top row of the first.
		am.LoadStripFromStringArray(new[] { "FileVersion=1.0", "stripSize=30", "stripLength=93", "p=29", "t=1", "a=1", "p=0", "t=60", "a=1" });
		Run(am, am.SavePNG("Tune"));
		// The PDF is opened as a URL, and the wait lets that open be recorded before the list of
		// opened URLs is checked.
		Harness.Until(() => Application.OpenedURLs.Count > 0);
		Harness.NoExceptions();

		byte[] jpeg = File.ReadAllBytes(Harness.Documents("Tune.jpg"));
		using (SkiaSharp.SKBitmap image = SkiaSharp.SKBitmap.Decode(jpeg))
			Assert.Equal((4762, 2 * 423), (image.Width, image.Height));
		Assert.Equal(new[] { Harness.Documents("Tune.pdf") }, Application.OpenedURLs);
		string pdf = Encoding.Latin1.GetString(File.ReadAllBytes(Harness.Documents("Tune.pdf")));
		Assert.StartsWith("%PDF-", pdf);
		Assert.Contains("/Width 4762 /Height 846", pdf);
		// Latin1 maps each byte to exactly one character, so this substring check shows the JPEG's
		// bytes sit unchanged inside the PDF.
		Assert.Contains(Encoding.Latin1.GetString(jpeg), pdf);
		Assert.EndsWith("%%EOF\n", pdf);
	}
}

/// <summary>
/// As an xUnit class fixture, one StripServer is created for this class's tests, and its Url is
/// handed to the harness so uploads and downloads go to it.
/// </summary>
public class UploadTests : IClassFixture<StripServer>
{
	readonly StripServer server;
	public UploadTests(StripServer server) { this.server = server; }

	[Fact]
	public void UploadedStripComesBackByKey()
	{
		AudioManager am = Harness.Start(server.Url).audioManager;
		ExportTests.Add(am, 2, 1); ExportTests.Add(am, 7, 3);
		string[] notes = Notes(am);

		ExportTests.Run(am, am.uploadStripToDB(1, 0, 0, 0, "", "me", "me", "", "Tune"));
		string key = am.lastUniqueKey;
		Assert.NotEmpty(key);
		// The strip is cleared and checked empty, so after the reload the notes can only have come
		// back from the server by key.
		am.clearStripNow(am.currentStrip);
		Assert.Empty(Notes(am));

		ExportTests.Run(am, am.LoadStripFromWeb(key));
		Assert.Equal(notes, Notes(am));
		Assert.True(AudioManager.WasLoadedFromWeb);
		Harness.NoExceptions();
	}

	static string[] Notes(AudioManager am)
	{
		// Each live note becomes "pitch@time" in array order, so the comparison checks pitch, time
		// and order together.
		return am.currentStrip.noteArray.Where(n => !n.isDeleted).Select(n => n.pitch + "@" + n.time).ToArray();
	}
}
