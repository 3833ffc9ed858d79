using UnityEngine;

/// <summary>
/// Four breath kinds: Exhausted, Frighten, Chase and Relief, valued zero to three.
/// </summary>
public enum BreathType {
    Exhausted,
    Frighten,
    Chase,
    Relief
}
