// Stand-in for the Boo language runtime that the engine ships (Boo.Lang): the generator base
// classes that compiled Boo coroutines derive from, and RuntimeServices.EqualityOperator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;
		public T Current { get { return _current; } }
		object IEnumerator.Current { get { return _current; } }
		public abstract bool MoveNext();
		public void Reset() { _state = 0; }
		public void Dispose() { }
		protected bool Yield(int state, T value) { _state = state; _current = value; return true; }
		protected bool YieldDefault(int state) { _state = state; _current = default(T); return true; }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Numbers compare by value across types, other objects by Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (lhs is IConvertible && rhs is IConvertible && IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}
		static bool IsNumber(object o)
		{
			TypeCode c = Type.GetTypeCode(o.GetType());
			return c >= TypeCode.SByte && c <= TypeCode.Decimal;
		}
	}
}
