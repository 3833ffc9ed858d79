/*
 * Three block anchor kinds: Normal, Tunnel and Mixed, valued zero to two.
 */
using UnityEngine;

public enum BlockAnchorType
{
    Normal,
    Tunnel,
    Mixed
}
