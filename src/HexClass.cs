/*
 * One grid cell: its index, its letter and up to six linked neighbours.
 */
using UnityEngine;

[System.Serializable]
public class HexClass {
    public int number;
    public char letter;
    public HexClass[] adjacents;
}
