// Stand-in for the UnityScript runtime's dynamic Array (UnityScript.Lang.Array) that the engine ships.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		ArrayList items = new ArrayList();
		public Array() { }
		public int length
		{
			get { return items.Count; }
			set
			{
				while (items.Count > value) items.RemoveAt(items.Count - 1);
				while (items.Count < value) items.Add(null);
			}
		}
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Add(object value) { items.Add(value); }
		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
