/*
 * Declares CameraController_Storage as an empty class with no members.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class CameraController_Storage
{
}
