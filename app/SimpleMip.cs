/*
 * Empty component: its constructor and Main do nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SimpleMip : MonoBehaviour
{
    public SimpleMip()
    {
    }

    public virtual void Main()
    {
    }
}
