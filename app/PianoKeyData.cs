/*
 * Holds per-key fields: a note index plus active and black-key flags.
 */
using UnityEngine;

[System.Serializable]
public class PianoKeyData:MonoBehaviour
{
    public int noteIndex;
    public bool isActive;
    public bool isBlackKey;

    public PianoKeyData()
    {
    }

    public virtual void  Main()
    {
    }
}
