/*
 * Holds an audio clip as separate left and right float arrays and reads samples from them at
 * fractional positions: truncated, linearly interpolated, or smoothed over neighbouring samples.
 * The interpolated left read stores its indices and weights in public fields, and getRightSample
 * reuses them. A right read must therefore follow the interpolated left read for the same
 * position. Mono input is copied into both channels.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SoundFileHolder
{
	private float[] channelLeft; //digital representation of each wave form
	private float[] channelRight;
	public int numSamples;
	public int sampleRate;
	public string name;
	public bool isActive;
	public float volume;
	public float pitch;
	public float pitchMult;
	public float balance;
	public int numChannels;
	/// <summary>
	/// Loop counter shared by the constructors' copy loops; it is a field, so its last value stays
	/// on the object.
	/// </summary>
	public int i;
	public int frequency;
	/// <summary>
	/// Scratch state from the last interpolated left read; getRightSample reads these instead of
	/// recomputing them.
	/// </summary>
	public int floorinc;
	public int ceilinc;
	public float extra;
	public float minextra;
	public float returnValue;
	public bool doInterp;
	public SoundFileHolder(float[] inputdata, string namer, int pit)
	{
		numSamples = inputdata.Length;
		frequency = 44100;
		name = namer;
		channelLeft = new float[numSamples];
		channelRight = new float[numSamples];
		doInterp = false;
		
		// Mono data goes into both channels, so a right-channel read returns the same wave as the
		// left.
		for (i = 0; i < numSamples; i++)
		{
			channelLeft[i] = inputdata[i];
			channelRight[i] = inputdata[i];
		}
		pitch = 1;
		pitchMult = pit;
	}
	
	public SoundFileHolder(float[] inputdataleft, float[] inputdataright, string namer, int pit)
	{
		numSamples = inputdataleft.Length;
		frequency = 44100;
		name = namer;
		channelLeft = new float[numSamples];
		channelRight = new float[numSamples];
		doInterp = false;
		
		for (i = 0; i < numSamples; i++)
		{
			channelLeft[i] = inputdataleft[i];
			channelRight[i] = inputdataright[i];
		}
		pitch = pit;
		pitchMult = pit;
	}
	
	public SoundFileHolder()
	{
		numSamples = 0;
		name = string.Empty;
	}
	
	public SoundFileHolder(AudioClip clip)
	{
		numChannels = clip.channels;
		numSamples = clip.samples;
		frequency = clip.frequency;
		
		if (frequency == this.sampleRate) this.doInterp = false;
		else                              this.doInterp = true;
			
		float[] data = new float[numSamples * numChannels];
		clip.GetData(data, 0);
		name = clip.name;
		
		channelLeft = new float[numSamples];
		channelRight = new float[numSamples];
		// Clip data is interleaved frame by frame. Channel 0 of each frame goes left and, for
		// stereo only, channel 1 goes right, so a mono clip leaves channelRight all zeros.
		for (i = 0; i < numSamples; i++)
		{
			channelLeft[i] = data[i * numChannels];
			if (numChannels == 2) channelRight[i] = data[(i * numChannels) + 1]; 
		}
		float test = numSamples;
		pitch = 1;
		pitchMult = 1;
	}
	
	public float getLeftSample(float incr, float offset, int ims)
	{
		floorinc = Mathf.FloorToInt(incr);
		return channelLeft[floorinc];
	}
	
	public float getLeftSampleInterp(float incr, float offset, int ims)
	{
		floorinc = (int)incr;
		ceilinc = (int)(incr+1);
		// The upper neighbour wraps to the start. With numSamples 10 and incr 9.25, floorinc is 9,
		// ceilinc is 0 and extra is 0.25, giving 0.75*L[9] + 0.25*L[0].
		if (ceilinc > numSamples-1) ceilinc = ceilinc - numSamples;
		extra = incr - floorinc;
		minextra = 1-extra;
		return ((1-extra) * channelLeft[floorinc] + (extra) * channelLeft[ceilinc]);
	}
	
	public float getLeftSampleMixed(float incr)
	{
		floorinc = (int)incr;
		// Seven-tap weighted sum centred on floorinc. The weights sum to 1 + 2*(0.1+0.25+0.5) =
		// 2.7, so dividing by 2.7 leaves a constant signal unchanged. floorinc must lie between 3
		// and numSamples-4, or an index falls outside the array.
		returnValue =        channelLeft[floorinc    ] * 1;
		returnValue = returnValue + channelLeft[floorinc - 3] * 0.1f;
		returnValue = returnValue + channelLeft[floorinc - 2] * 0.25f;
		returnValue = returnValue + channelLeft[floorinc - 1] * 0.5f;
		returnValue = returnValue + channelLeft[floorinc + 1] * 0.5f;
		returnValue = returnValue + channelLeft[floorinc + 2] * 0.25f;
		returnValue = returnValue + channelLeft[floorinc + 3] * 0.1f;
		return returnValue/2.7f;
	}
	
	/// <summary>
	/// This reuses floorinc, ceilinc, extra and minextra from the previous interpolated
	/// left-channel read, so it must be called after one.
	/// </summary>
	public float getRightSample(float incr)
	{
		// Mono holders apply the stored weights to the left channel instead.
		if (numChannels == 2)
			return ((minextra) * channelRight[floorinc] + (extra) * channelRight[ceilinc]);
		else
			return ((minextra) * channelLeft[floorinc] + (extra) * channelLeft[ceilinc]);
	}
	
	public float getChannelLeft(int index)
	{
		return channelLeft[index];
	}
	
	public float getChannelRight(int index)
	{
		return channelRight[index];
	}
	
	public void setChannelLeft(int index, float val)
	{
		channelLeft[index] = val;
	}
	
	public void setChannelRight(int index, float val)
	{
		channelRight[index] = val;
	}
	
	public float pitchresult()
	{
		// Combined pitch factor clamped to 0..100000, so a negative product yields 0.
		return Mathf.Clamp(pitch*pitchMult,0,100000f);
	}
	
	public int writeSound(string outputPath)
	{
		return 1;
	}
}
