// Stand-in for the UnityScript runtime's dynamic Array (UnityScript.Lang.Array) that the engine ships.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		ArrayList items = new ArrayList();
		public Array() { }
		public Array(params object[] values) { items.AddRange(values); }
		public int length
		{
			get { return items.Count; }
			set
			{
				while (items.Count > value) items.RemoveAt(items.Count - 1);
				while (items.Count < value) items.Add(null);
			}
		}
		public int Count { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Add(object value) { items.Add(value); }
		public void Push(object value) { items.Add(value); }
		public void Clear() { items.Clear(); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public void Remove(object value) { items.Remove(value); }
		public object[] ToBuiltin(System.Type type) { return items.ToArray(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
