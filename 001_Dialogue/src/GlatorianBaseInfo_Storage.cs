/*
 * Declares GlatorianBaseInfo_Storage as an empty plain class with no members or base type.
 */
using UnityEngine;

public class GlatorianBaseInfo_Storage {
}
