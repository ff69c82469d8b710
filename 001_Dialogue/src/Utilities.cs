using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System;


public static class Utilities
{
    public static void TrimArray<T>(ref T[] array) where T : class
    {
        TrimArray(ref array, true);
    }

    public static void TrimArray<T>(ref T[] array, bool resize) where T : class
    {
        int index = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != null)
            {
                array[i - index] = array[i];
            }
            else
            {
                index++;
            }
        }
        if (resize && index > 0)
        {
            System.Array.Resize(ref array, array.Length - index);
        }
    }

    public static bool IsSorted<T>(T[] array, System.Collections.Generic.IComparer<T> comparer)
    {
        for (int i = 0; i < (array.Length - 1); i++)
        {
            if (comparer.Compare(array[i], array[i + 1]) > 0)
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsSorted<T>(List<T> array, System.Collections.Generic.IComparer<T> comparer)
    {
        for (int i = 0; i < (array.Count - 1); i++)
        {
            if (comparer.Compare(array[i], array[i + 1]) > 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Picks one of the objects at random, each with a chance in proportion to its probability. Returns the default (null) when nothing could be picked.
    /// </summary>
    public static T GetRandomObject<T>(T[] objects) where T : IProbabilityObject
    {
        float totalProbability = 0;
        foreach (T o in objects)
        {
            totalProbability += o.GetProbability();
        }

        float pick = UnityEngine.Random.value * totalProbability;
        float probability = 0;
        foreach (T o in objects)
        {
            probability += o.GetProbability();
            if (pick < probability)
            {
                return o;
            }
        }

        return default(T);
    }

    public static T FindComponentByName<T>(string name) where T : Component
	{
		foreach(GameObject go in GameObject.FindObjectsOfType(typeof(GameObject))) 
		{
            foreach(T component in go.GetComponentsInChildren(typeof(T))) 
			{
				if(component.name == name)
				{
					return component;
				}
			}
		}

		return null;
	}

	
	public static string projectDirectory
	{
		get
		{
			if(Application.isEditor == false)
			{
				Debug.Log( "This property should only be called in the editor" );
				return Application.dataPath;
			}
			
			return Application.dataPath.Remove(Application.dataPath.LastIndexOfAny("\\/".ToCharArray()),Application.dataPath.Length - Application.dataPath.LastIndexOfAny("\\/".ToCharArray()));
		}
	}
	
	public static Transform FindTransformByName(Transform top, string name)
	{
		if(top != null)
		{
			if(top.name == name)
				return top;
			
			foreach(Transform trans in top) 
			{
				Transform child = FindTransformByName(trans, name);
				if(child)
				{
					return child;
				}
			}
		}
		
		return null;
	}
	
	public static bool isDescendentOf(Transform child, Transform parent)
	{
		while(child != null)
		{
			if(child == parent)
				return true;
			
			child = child.parent;
		}
		
		return false;
	}
	
	public static bool isDescendentOf(Transform child, Transform[] parents)
	{
		while(child != null)
		{
			foreach( Transform parent in parents )
			{
				if(child == parent)
					return true;
			}
			
			child = child.parent;
		}
		
		return false;
	}
	
	public static bool isDescendentOf(GameObject child, GameObject[] parents)
	{
		while(child != null)
		{
			foreach( GameObject parent in parents )
			{
				if(child == parent)
					return true;
			}

            child = child.transform.parent!=null?child.transform.parent.gameObject:null;
		}
		
		return false;
	}
	
	public static GameObject FindGameObjectByName(GameObject go, string name)
	{
		if(go.name == name)
			return go;
		
		foreach(Transform trans in go.transform) 
   		{
			GameObject child = FindGameObjectByName(trans.gameObject, name);
			if(child)
			{
				return child;
			}
		}
		
		return null;
	}
	
	public static Bounds GetRendererBounds(GameObject go)
	{
		Bounds bounds = new Bounds();
		
		foreach(Renderer renderer in go.GetComponentsInChildren(typeof(Renderer)))
		{
			if(bounds.size == Vector3.zero)
			{
				bounds = renderer.bounds;
			}
			else
			{
				bounds.Encapsulate(renderer.bounds);
			}
		}
		
		return bounds;
	}
	
	public static Bounds GetMeshBounds(GameObject go)
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		
		foreach(MeshFilter mesh in go.GetComponentsInChildren(typeof(MeshFilter),true))
		{
            if (mesh.sharedMesh)
            {
                Bounds newB = mesh.sharedMesh.bounds;
                newB.center = mesh.transform.TransformPoint(mesh.sharedMesh.bounds.center);
                if (b.size == Vector3.zero) b = newB; else b.Encapsulate(newB);
            }
		}

        foreach (SkinnedMeshRenderer mesh in go.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true))
        {
            if (mesh.sharedMesh)
            {
                Bounds newB = mesh.sharedMesh.bounds;
                newB.center = mesh.transform.TransformPoint(mesh.sharedMesh.bounds.center);
                if (b.size == Vector3.zero) b = newB; else b.Encapsulate(newB);
            }
        }

        return b;
    }

    public static List<Mesh> GetSharedMeshes(GameObject go)
    {
        List<Mesh> meshes = new List<Mesh>();

        foreach (MeshFilter mesh in go.GetComponentsInChildren(typeof(MeshFilter), true))
        {
            if (mesh.sharedMesh != null)
            {
                meshes.Add(mesh.sharedMesh);
            }
        }

        foreach (SkinnedMeshRenderer smr in go.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true))
        {
            if (smr.sharedMesh != null)
            {
                meshes.Add(smr.sharedMesh);
            }
        }

        return meshes;
    }

    public static Mesh GetLargestMesh(GameObject go)
    {
        Mesh largest = null;

        foreach (Mesh m in GetSharedMeshes(go))
        {
            if (largest == null || Volume(m.bounds.size) > Volume(largest.bounds.size))
            {
                largest = m;
            }
        }

        return largest;
    }

    public static Renderer GetLargestRenderer(GameObject go)
    {
        Component[] renderers = go.GetComponentsInChildren(typeof(Renderer));
        Renderer largestRenderer = null;
        foreach (Renderer r in renderers)
        {
            if (largestRenderer == null || r.bounds.size.sqrMagnitude > largestRenderer.bounds.size.sqrMagnitude)
            {
                largestRenderer = r;
            }
        }
        return largestRenderer;
    }
		
	public static void SetLayerRecursively( Transform parent, int layer )
	{
		parent.gameObject.layer = layer;
		foreach ( Transform child in parent.transform)
		{
			SetLayerRecursively(child, layer);
		}
	}

    #region Spherical coordinates

    /// <summary>
    /// Returns the Vector3 in spherical coordinates for the given distance, zenith and azimuth angle
    /// </summary>
    /// <param name="distance">The radius of the sphere</param>
    /// <param name="zenith">The angle from the top (0 degrees) of the y-axis (passes through the north pole) to the bottom (180 or PI radians) </param>
    /// <param name="azimuth">The angle from 0 to 360 degrees counterclockwise of rotation around the y-axis</param>
    public static Vector3 SphericalToVector3( float distance, float zenith, float azimuth)
    {
        return new Vector3( distance*Mathf.Sin( zenith )*Mathf.Sin( azimuth ), distance*Mathf.Cos( zenith ), distance*Mathf.Sin( zenith )*Mathf.Cos( azimuth ) );
    }

    #endregion

    /// <summary>
    /// Transforms a float rad pointing to a Vector3 where the Vector3 is projected on the xz-plane
    /// </summary>
    public static Vector3 RadToVector3( float rad)
    {
        return new Vector3( Mathf.Sin( rad ), 0, Mathf.Cos( rad ) );
    }

    /// <summary>
    /// Transforms a 2d-vector to the 3d space where is is projected on the xz-plane
    /// </summary>
    public static Vector3 Vector2ToVector3( Vector2 vector2D )
    {
        return new Vector3( vector2D.x, 0, vector2D.y );
    }

    /// <summary>
    /// Transforms a 3d-vector to its projection on the xz-plane
    /// </summary>
    public static Vector2 Vector3ToVector2( Vector3 vector3D )
    {
        return new Vector2( vector3D.x, vector3D.z );
    }

    /// <summary>
    /// Interpolates between v1 and v2. If ratio is 0 it returns v1. If it is 1 it returns v2.
    /// </summary>
    public static Vector3 Lerp( Vector3 v1, Vector3 v2, float ratio )
    {
        return new Vector3( Mathf.Lerp( v1.x, v2.x, ratio ), Mathf.Lerp( v1.y, v2.y, ratio ), Mathf.Lerp( v1.z, v2.z, ratio ) );
    }

    /// <summary>
    /// Determines the counter clockwise angle around the y-axis from the first to the second transform.
    /// </summary>
    public static float AngleBetween( Transform first, Transform second )
    {
        float angle = 0;

        Vector3 difference = second.position - first.position;
        angle = Vector3.Angle( first.forward, difference );
        angle *= Vector3.Cross( first.forward, difference ).y < 0 ? -1 : 1;


        return angle;
    }

    /// <summary>
    /// Determines the counter clockwise angle around the y-axis from one 3d-point to another
    /// </summary>
    public static float AngleBetween( Vector3 from, Vector3 to )
    {
        float angle = 0;

        angle = Vector3.Angle( from, to );
        angle *= Vector3.Cross( from, to ).y < 0 ? -1 : 1;

        return angle;
    }

    public static float PointLinePosition(
       Vector3 point,
       Vector3 lineStart,
       Vector3 lineEnd )
    {
        if ( lineStart == lineEnd )
        {
            return 0;
        }

        Vector3 v = point - lineStart;
        Vector3 w = lineEnd - lineStart;

        return Vector3.Dot( v, w ) / w.sqrMagnitude;
    }

    /// <summary>
    /// Calculates a rotation equal to the Quaternion "from" that rotated so it only misses the Quaternion "to" by the maximum of the angle maxRadianDelta. When the difference is crossed out the result will be the same as the parameter "to".
    /// </summary>
    /// <param name="from">The rotation that is used as a base. If the result equals "to" then the done value == true</param>
    /// <param name="maxRadianDelta">The maximum angle that the base rotation is turned</param>
    /// <param name="done">Returns if the calculated rotation equals "to"</param>
    public static Quaternion RotateTowards( Quaternion from, Quaternion to, float maxRadianDelta, out bool done )
    {
        Vector3 vectorFrom, vectorTo;
        Matrix4x4 m = Matrix4x4.TRS( Vector3.zero, from, Vector3.one );
        vectorFrom = m.MultiplyVector( Vector3.forward );
        vectorTo = Matrix4x4.TRS( Vector3.zero, to, Vector3.one ).MultiplyVector( Vector3.forward );

        Vector3 resultVector = Vector3.RotateTowards( vectorFrom, vectorTo, maxRadianDelta, 1 );

        if ( resultVector == vectorTo )
        {
            done = true;
        }
        else
        {
            done = false;
        }

        return Quaternion.LookRotation( resultVector, Vector3.up );
    }

    /// <summary>
    /// Takes a string. If the string ends with a number this number will be incremented. If there is no number a _1 will be added at the end.
    /// </summary>
    /// <param name="name">The name to be inceremnted</param>
    /// <returns>The modified string</returns>
    public static string IncrementName( string name )
    {
        string[] parts = name.Split( '_' );


        if ( parts.Length > 1 )
        {
            string post = parts[parts.Length - 1];
            float postResult = 1;
            if ( float.TryParse( post, out postResult ) )
            {
                postResult += 1;
                return name.Substring( 0, name.Length - post.Length ) + postResult;   
            }
        }
        return name + "_1";
    }

    public static string GetFilename(string path)
    {
        string name = GetDirectoryName(path);
        int i = name.LastIndexOf(".");
        if( i > -1 )
        {
            name = name.Substring(0, i);
        }
        return name;
    }

    public static string GetDirectoryName(string path)
    {
        path = path.Replace("\\","/");
        path = path.Substring( path.LastIndexOf( "/" ) + 1, path.Length - path.LastIndexOf( "/" ) -1 );

        return path;
    }

    /// <summary>
    /// Takes a string and removes blankspace at the beginning and the end.
    /// </summary>
    /// <param name="s">The string def</param>
    /// <returns>The modified string</returns>
    public static string Prune( string s )
    {
        Utilities.Prune( ref s );

        return s;
    }

    /// <summary>
    /// Takes a string and removes blankspace at the beginning and the end. The string will be changed.
    /// </summary>
    /// <param name="s">The string def</param>
    public static void Prune( ref string s )
    {
        while ( s != "" && (s[0] == '\t' || s[0] == ' ' || s[0] == '\r' || s[0] == '\n' ) )
        {
            s = s.Remove( 0, 1 );
        }
        while ( s != "" && (s[s.Length - 1] == '\t' || s[s.Length - 1] == ' ' || s[s.Length - 1] == '\r' || s[s.Length - 1] == '\n') )
        {
            s = s.Remove( s.Length - 1, 1 );
        }
    }

    /// <summary>
    /// Removes strings contained in a string array from a string. This method continues repeating itself until there is no change, so that after its completion no string in the array is part of the string anymore.
    /// </summary>
    /// <param name="line">The string that should be sorted</param>
    /// <param name="invalidStrings">The string array that contains the strings contained in the first string</param>
    public static string RemoveInvalidStrings( string line, string[] invalidStrings )
    {
        string lastLine;

        do
        {
            lastLine = line;

            foreach ( string s in invalidStrings )
            {
                line = line.Replace( s, "" );
            }
        } while ( lastLine != line );

        return line;
    }

    public static string RemoveLeadingZeros(string s)
    {
        while( s.Length > 0 && s[0] == '0' )
            s = s.Remove(0, 1);
        return s;
    }

    public static string ToCommaSeperatedList(List<string> list)
    {
        string commaList = "";
        foreach (string s in list)
        {
            commaList += s+",";
        }
        if (commaList != "")
        {
            commaList = commaList.Remove(commaList.Length - 1);
        }
        return commaList;
    }

    /// <summary>
    /// Returns the line number of a character location in a multi line string. Every '\n' character counts one line.
    /// </summary>
    /// <param name="location">Must be greater equal 0 and smaller equal text.Length</param>
    public static int LocationToLine(string text, int location)
    {
        string[] lines = text.Split( '\n' );

        // character numbers are counted from 0, line numbers from 1
        int lineCount = 0;
        // 0-based location
        int charCount = 0;
        foreach ( string line in lines )
        {
            lineCount++;
            charCount += line.Length + 1;

            if ( charCount > location )
            {
                return lineCount;
            }
        }

        Debug.LogWarning( string.Format( "Location {0} is larger then text length ({1})", location, text.Length ) );
        return -1;
    }

    #region Geometry

    /// <summary>
    /// Shrinks a rect by a given amount. The original rect is not modified.
    /// </summary>
    /// <param name="original">The rect that should be shrinked.</param>
    /// <param name="x">The amount to shrink on the x axis</param>
    /// <param name="y">The amount to shrink on the y axis</param>
    /// <returns>The result rect</returns>
    public static Rect Shrink( Rect original, float x, float y )
    {
        return ModifyRect( original, x, y, -2*x, -2*y );
    }

    /// <summary>
    /// Scales the rect by a factor. The rect is anchord at the upper left corner
    /// </summary>
    public static Rect Scale( Rect original, float scale )
    {
        return Scale( original, scale, false );
    }

    public static Rect Scale( Rect original, float scale, bool keepCenter )
    {
        return Scale( original, scale, scale, keepCenter );
    }

    public static Rect Scale( Rect original, float scaleWidth, float scaleHeight, bool center )
    {
        float scaleX = original.width * scaleWidth - original.width;
        float scaleY = original.height * scaleHeight - original.height;
        original.width += scaleX;
        original.height += scaleY;

        if ( center )
        {
            original.x -= scaleX / 2;
            original.y -= scaleY / 2;
        }

        return original;
    }

    /// <summary>
    /// Returns a modified copy of a rect. The original rect is not modified
    /// </summary>
    public static Rect ModifyRect( Rect original, float x, float y, float width, float height )
    {
        return new Rect( original.x + x, original.y + y, original.width + width, original.height + height );
    }

    public static bool RectContainsPoint( Rect r, Vector2 p )
    {
        if ( r.x <= p.x && r.y <= p.y && r.x + r.width > p.x && r.y + r.height > p.y )
            return true;
        return false;
    }

    #endregion

    public static float Volume( Vector3 size )
    {
        return size.x * size.y * size.z;
    }

    public static Color VectorToColor( Vector4 v, bool alpha )
    {
        return new Color( v.x, v.y, v.z, alpha ? v.w : 1 );
    }

    public static Color VectorToColor( Vector4 v )
    {
        return Utilities.VectorToColor( v, false );
    }

    public static bool IsEqual( Resolution r1, Resolution r2 )
    {
        return r1.width == r2.width && r1.height == r2.height && r1.refreshRate == r2.refreshRate;
    }

    public static bool GetKeyboardInput( ref string s, int maxLength )
    {
        return GetKeyboardInput( ref s, maxLength, false );
    }

    public static bool GetKeyboardInput( ref string s, int maxLength, bool deleteFromFront )
    {
        if ( Input.inputString != "" )
        {
            foreach ( char c in Input.inputString )
            {
                switch ( c )
                {
                    case '\b': // has backspace/delete been pressed?
                        if ( s.Length > 0 )
                        {
                            s = s.Substring( 0, s.Length - 1 );
                        }
                        break;
                    case '\n': // enter/return
                        break;
                    case '\u001B': //for esc
                        break;
                    case '*':
                        break;
                    default:
                        // ignore some symboles
                        if ( c == '"' || c == '/' || c == '?' || c == '\\' || c == '<' || c == '>' || c == '|' || c == ':' || c == ';' || c == '*' || c == '.' || c == ',' )
                            continue;
                        if ( s.Length < maxLength )
                            s += c;
                        else if ( deleteFromFront )
                        {
                            s = s.Substring( 1, s.Length - 1 ) + c;
                        }
                        break;
                }
            }

            return true;
        }

        return false;
    }

    public static bool InMenu()
	{
		return Application.loadedLevelName == "SplashScreen" ||
               Application.loadedLevelName == "Initialize" ||
    		   Application.loadedLevelName == "Intro" ||
			   Application.loadedLevelName == "LanguageSelect" ||
			   Application.loadedLevelName == "License" ||
               Application.loadedLevelName == "Menu" ||
               Application.loadedLevelName == "MainMenu" ||
               Application.loadedLevelName == "ProfileSelection" ||
			   Application.loadedLevelName == "Credits" ||
			   Application.loadedLevelName == "FightArena" ||
               Application.loadedLevelName == "VulcShowroom" ||
               Application.loadedLevelName == "VulcShowroomTwoPlayers" ||
			   Application.loadedLevelName == "ShowRoom" ||
			   Application.loadedLevelName == "FightTutorial"||
       		   Application.loadedLevelName == "Vulcanus" ||
       		   Application.loadedLevelName == "FightArenaNight" ||
               Application.loadedLevelName == "Caves";
	}

    public static string FormatResolution( Resolution r )
	{
		return r.width + "x" + r.height +
            ( r.refreshRate <= 0 ? " (??" : " (" + r.refreshRate.ToString() ) + "Hz)";
	}
	
	public static string FormatTime(int segments, int segmentLength)
	{
		float seconds = segments*segmentLength%60;
		return Mathf.Floor(segments*segmentLength/60).ToString("00") + ":" + seconds.ToString("00");
	}
}
