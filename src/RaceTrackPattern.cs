/*
 * Asset, creatable from the editor's Create menu, that stores an id, an integer list and a string
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class RaceTrackPattern : ScriptableObject
{
    public int id;

    public List<int> pattern;

    public List<string> data;

}
