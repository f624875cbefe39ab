/*
 * Holds a loader button's action name in filename and the slot index used to look up
 * loadedFilenameList.
 */
using UnityEngine;

[System.Serializable]
public class FileLoadScript : MonoBehaviour
{
	public string filename;
	public TextMesh textobject;
	public Transform childPlane;
	public RaycastHit[] hits;
	public RaycastHit hit;
	public Touch evt;
	
	public int index;
	
	private Ray ray;
	
	public virtual void Start () { }
	
    public void Main() {}
}
