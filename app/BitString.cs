/*
 * Holds a length and a value as two public integer fields.
 */
using System;

[Serializable]
public class BitString {
	public int len;
	
	public int val;
	
	public BitString() {
	}
}
