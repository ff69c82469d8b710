/*
 * Declares an empty class that has no fields, members or behavior.
 */
using UnityEngine;

public class GlatorianGameRank_Storage
{
}
