using UnityEngine;
using System.IO;
using System;

public class SaveAudio : MonoBehaviour
{

	public int sampleRate;
	public int doClose;
	private int closed = 1;
	// Held by the audio thread while it writes or closes the file, and by the main thread while it
	// closes it, so neither closes the file under the other.
	private readonly object fileLock = new object();
	public FileInfo f;
	public BinaryWriter bw;
	public int numSamples;
	public int channel;

	public AudioListener AL;
	public int lastTimeSamples;

	public int counter;

	public AudioSource AS;
	public int frequency = 440;

	public WAVFile wf;

	public Transform recordIndicator;

	public bool doRecord = false;

	public bool isMacStore = false;

	private int isRecording(){
		return closed;
	}

	private void StopRecord(){
		if(doRecord){
		
			doRecord = false;
			doClose = 1;

		}
	}

	private void IsMacStore(bool isMacStoreFromTouch){
		isMacStore = isMacStoreFromTouch;
	}

	private void StartRecord(string filename){
		// A close that StopRecord asked for and no audio buffer has done yet is done here, so the
		// old file ends and the new one below is opened.
		lock (fileLock)
		{
			if (closed == 0 && doClose == 1)
			{
				wf.Close();
				closed = 1;
			}
		}
		if (!doRecord)
		{
			doRecord = true;
            doClose = 0;
		}
		
		// closed == 1 keeps a second call from reopening a file that is still being written.
		if (doRecord && closed == 1)
		{
			string path = string.Empty;
			if(isMacStore){
				//this is for purchase from Mac Store
				path = Environment.GetFolderPath(
				Environment.SpecialFolder.MyMusic) +
				"/MusicBoxComposer/";
			}else{
				//for others
				path = Environment.GetFolderPath(
				Environment.SpecialFolder.Personal) +
				"/MusicBoxComposer/";
			}
			if (!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			
			string filePath = path + filename + ".wav";
			int outputRate = AudioSettings.outputSampleRate;
			
			wf = new WAVFile();
			// The file uses the mixer's output rate, not sampleRate, so playback speed matches.
			wf.Create(filePath, true, outputRate, 16);
			
			doClose = 0;
			closed = 0;
		} 

	}


	private void OpenWavFile(string path)
	{

		
	}

	// Use this for initialization
	void Start()
	{


	}
	//when record is happening
	void OnAudioFilterRead(float[] data, int channels)
	{
		// Runs on the audio thread; doRecord, doClose and closed are set from the main thread, so
		// the close request is checked before and after writing each buffer, and the buffer is
		// written under fileLock so the main thread cannot close the file meanwhile.
		lock (fileLock)
		{
			if (doRecord && closed == 0)
			{
				if (doClose == 1)
				{
					wf.Close();
					closed = 1;
				}
				if (closed == 1)
				{
					return;
				}
				for (int i = 0; i < data.Length; i++)
				{
					float sampleAsFloat = data[i];
					if (sampleAsFloat > 1.0f)
					{
						sampleAsFloat = 1.0f;
					}
					else if (sampleAsFloat < -1.0f)
					{
						sampleAsFloat = -1.0f;
					}
					// Clamped to [-1, 1] first so the cast stays within Int16; 1.0 gives 32767, -1.0
					// gives -32767.
					Int16 sampleAsInt16 = (Int16)(sampleAsFloat * Int16.MaxValue);
					// Only writes while the file is open; the checks above already return if closed.
					if (closed == 0) {
						wf.AddSample_16bit(sampleAsInt16);
					}
				}
				if (doClose == 1)
				{
					wf.Close();
					closed = 1;
				}
			}
			else if (closed == 0 &&  doClose == 1){
				wf.Close();
				closed = 1;
			}
		}
	}

	void OnApplicationQuit()
	{
		doClose = 1;
		// Closes here, after a StopRecord too, because no more audio buffers arrive after quit;
		// the lock waits for a buffer still being written.
		lock (fileLock)
		{
			if (closed == 0)
			{
				closed = 1;
				wf.Close();
			}
		}
	}
	

}
