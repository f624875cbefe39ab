// Stand-in for the MIDI-file writer library the app shipped with: collects track names,
// tempos, program changes and notes (times in beats) and writes a Standard MIDI File
// (format 1, 960 ticks per quarter note) through NAudio.Midi.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Midi;

public class MIDIFile {
	const int TicksPerQuarter = 960;

	private enum Kind { TrackName = 0, Tempo = 1, Program = 2, Note = 3 }

	private class Item {
		public Kind kind;
		public int channel;
		public long tick;
		public long endTick;
		public int value;   // tempo in microseconds per beat, program, pitch
		public int velocity;
		public string text;
	}

	private readonly List<Item>[] tracks;
	private readonly bool removeDuplicates;
	private readonly bool deinterleave;

	/// <summary>
	/// removeDuplicates drops repeated events (a note of the same channel, pitch and start, or an
	/// identical name, tempo or program event); deinterleave ends a note early when the same pitch
	/// starts again on its channel before it has ended, so note on/off pairs never overlap.
	/// </summary>
	public MIDIFile(int numTracks, bool removeDuplicates, bool deinterleave) {
		if (numTracks < 1) throw new ArgumentOutOfRangeException("numTracks");
		tracks = new List<Item>[numTracks];
		for (int i = 0; i < numTracks; i++) tracks[i] = new List<Item>();
		this.removeDuplicates = removeDuplicates;
		this.deinterleave = deinterleave;
	}

	public void addTrackName(int track, float time, string trackName) {
		tracks[track].Add(new Item { kind = Kind.TrackName, tick = ToTicks(time), text = trackName ?? "" });
	}

	public void addTempo(int track, float time, int tempo) {
		if (tempo <= 0) throw new ArgumentOutOfRangeException("tempo");
		tracks[track].Add(new Item { kind = Kind.Tempo, tick = ToTicks(time), value = 60000000 / tempo });
	}

	public void addProgramChange(int track, int channel, float time, int program) {
		tracks[track].Add(new Item { kind = Kind.Program, channel = channel, tick = ToTicks(time), value = program });
	}

	public void addNote(int track, int channel, int pitch, float time, float duration, int volume) {
		long start = ToTicks(time);
		tracks[track].Add(new Item { kind = Kind.Note, channel = channel, tick = start,
			endTick = start + Math.Max(0, ToTicks(duration)), value = pitch, velocity = volume });
	}

	/// <summary>Writes the whole file at the stream's position; the stream is left open.</summary>
	public void writeFile(Stream fileHandle) {
		var collection = new MidiEventCollection(1, TicksPerQuarter);
		for (int t = 0; t < tracks.Length; t++) {
			// Appended to the track list directly: AddEvent would move channel events out of track 0.
			IList<MidiEvent> trackEvents = collection.AddTrack();
			List<Item> items = tracks[t];
			if (removeDuplicates) items = RemoveDuplicates(items);
			if (deinterleave) Deinterleave(items);
			// Order within a tick: name, tempo, program, note offs, note ons.
			var events = new List<(long tick, int order, MidiEvent ev)>();
			foreach (Item it in items) {
				int ch = Math.Clamp(it.channel, 0, 15) + 1; // NAudio channels are 1-16
				switch (it.kind) {
				case Kind.TrackName:
					events.Add((it.tick, 0, new TextEvent(it.text, MetaEventType.SequenceTrackName, it.tick)));
					break;
				case Kind.Tempo:
					events.Add((it.tick, 1, new TempoEvent(it.value, it.tick)));
					break;
				case Kind.Program:
					events.Add((it.tick, 2, new PatchChangeEvent(it.tick, ch, Math.Clamp(it.value, 0, 127))));
					break;
				case Kind.Note:
					if (it.endTick <= it.tick) break; // nothing to sound
					int pitch = Math.Clamp(it.value, 0, 127);
					events.Add((it.endTick, 3, new NoteEvent(it.endTick, ch, MidiCommandCode.NoteOff, pitch, 0)));
					events.Add((it.tick, 4, new NoteEvent(it.tick, ch, MidiCommandCode.NoteOn, pitch, Math.Clamp(it.velocity, 1, 127))));
					break;
				}
			}
			foreach (var e in events.OrderBy(e => e.tick).ThenBy(e => e.order)) trackEvents.Add(e.ev);
			long last = events.Count > 0 ? events.Max(e => e.tick) : 0;
			trackEvents.Add(new MetaEvent(MetaEventType.EndTrack, 0, last));
		}
		collection.PrepareForExport();
		MidiFile.Export(fileHandle, collection);
		fileHandle.Flush();
	}

	private static long ToTicks(float beats) {
		return (long)Math.Round(beats * (double)TicksPerQuarter);
	}

	private static List<Item> RemoveDuplicates(List<Item> items) {
		var seen = new HashSet<string>();
		var kept = new List<Item>();
		foreach (Item it in items) {
			string key = it.kind == Kind.Note
				? "N " + it.channel + " " + it.value + " " + it.tick
				: (int)it.kind + " " + it.channel + " " + it.tick + " " + it.value + " " + it.text;
			if (seen.Add(key)) kept.Add(it);
		}
		return kept;
	}

	private static void Deinterleave(List<Item> items) {
		foreach (var group in items.Where(i => i.kind == Kind.Note).GroupBy(i => (i.channel, i.value))) {
			Item[] notes = group.OrderBy(n => n.tick).ToArray();
			for (int i = 0; i + 1 < notes.Length; i++) {
				if (notes[i].endTick > notes[i + 1].tick) notes[i].endTick = notes[i + 1].tick;
			}
		}
	}
}
