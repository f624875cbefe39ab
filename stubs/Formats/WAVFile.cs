// Stand-in for the WAV-file writer the app shipped with: opens a PCM .wav file, takes 16-bit
// samples one at a time (interleaved when stereo) and fixes the RIFF sizes on Close, through
// NAudio.Core's WaveFileWriter.
using System;
using NAudio.Wave;

public class WAVFile {
	private readonly object gate = new object();
	private WaveFileWriter writer;
	private readonly byte[] sample = new byte[4];
	private int bytesPerSample;

	/// <summary>Creates (or overwrites) path; a file still open from before is closed first.</summary>
	public void Create(string path, bool stereo, int sampleRate, int bitsPerSample) {
		if (bitsPerSample != 8 && bitsPerSample != 16 && bitsPerSample != 24 && bitsPerSample != 32)
			throw new ArgumentOutOfRangeException("bitsPerSample");
		lock (gate) {
			CloseWriter();
			writer = new WaveFileWriter(path, new WaveFormat(sampleRate, bitsPerSample, stereo ? 2 : 1));
			bytesPerSample = bitsPerSample / 8;
		}
	}

	/// <summary>Adds one 16-bit sample, widened or narrowed to the file's sample size. Ignored when no file is open.</summary>
	public void AddSample_16bit(short value) {
		lock (gate) {
			if (writer == null) return;
			switch (bytesPerSample) {
			case 1: sample[0] = (byte)((value >> 8) + 128); break;
			case 2: sample[0] = (byte)value; sample[1] = (byte)(value >> 8); break;
			case 3: sample[0] = 0; sample[1] = (byte)value; sample[2] = (byte)(value >> 8); break;
			case 4: sample[0] = 0; sample[1] = 0; sample[2] = (byte)value; sample[3] = (byte)(value >> 8); break;
			}
			writer.Write(sample, 0, bytesPerSample);
		}
	}

	/// <summary>Writes the final RIFF and data sizes and closes the file; safe to call twice.</summary>
	public void Close() {
		lock (gate) CloseWriter();
	}

	private void CloseWriter() {
		if (writer == null) return;
		writer.Dispose();
		writer = null;
	}
}
