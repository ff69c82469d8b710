/*
 * Declares GlatorianAvatarInfo_Storage as an empty class that derives from no Unity type and holds
 * no state.
 */
using UnityEngine;

public class GlatorianAvatarInfo_Storage
{
}
