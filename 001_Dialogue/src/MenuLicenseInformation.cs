/*
 * Holds the decoded license in a singleton loaded from a Resources asset: the raw key, a
 * three-digit product ID, a six-digit expiration, six flags and a key counter. The get accessor
 * loads the asset and runs Init, which copies the inspector defaults into the private fields;
 * KeyValidator then fills them from a key. The same fields can be written to and read back from a
 * per-product settings file. The IStorable members persist only the key and decode it again when
 * it is restored, while setters and file operations report through one shared ProcessStatus.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Globalization;

/* This class is meant to be a static class*/
public class LicenseInformation : MonoBehaviour, IStorable
{
	#region variables
	
	// Special features are licence flags, by their number for GetFlag
	public enum SpecialFeatures { HIDE_DEVELOP_WARNING = 2, NO_ONLINEMODE = 3 }
	
	/// <summary>
	/// Init copies these inspector values into the private fields. Validate compares the decoded
	/// product against correctProductID.
	/// </summary>
	public bool defaultFlag1 = false;
	public bool defaultFlag2 = false;
	public bool defaultFlag3 = false;
	public bool defaultFlag4 = false;
	public bool defaultFlag5 = false;
	public bool defaultFlag6 = false;
	public string correctProductID = "000";
	public string defaultProductID = "000";
	public string defaultExpiration = "311299";
	
	private static LicenseInformation instance;
	[System.NonSerialized]
	private string key = null;
	[System.NonSerialized]
	private string productID = "000";
	[System.NonSerialized]
	private string expiration = "311299";
	[System.NonSerialized]
	private bool[] flags = new bool[6];
	[System.NonSerialized]
	private int keyNumber = 0;
	/// <summary>
	/// Created by SetReadyStatus inside Init. SetValue and SaveToFile write into it, so they rely
	/// on Init having run through get.
	/// </summary>
	private ProcessStatus status = null;
	
	#endregion
	
	#region accessors
	
	public static LicenseInformation get
	{
		get
		{
			if ( !instance ) // it takes a few frames for instance to be deleted (why?) after a level reload
			{
				// If the asset is missing, the cast yields null and Init throws.
				instance = Resources.Load( "Standard/EditMode/LicenseInformation", typeof( LicenseInformation ) ) as LicenseInformation;
				instance.Init();
			}
			return instance;
		}
	}
	
	private void Init()
	{
		// set defaults if key or settings file cannot be found
		productID = defaultProductID;
		expiration = defaultExpiration;
		flags[ 0 ] = defaultFlag1;
		flags[ 1 ] = defaultFlag2;
		flags[ 2 ] = defaultFlag3;
		flags[ 3 ] = defaultFlag4;
		flags[ 4 ] = defaultFlag5;
		flags[ 5 ] = defaultFlag6;
		SetKey( "" );
		SetKeyNumber( 0 );
		SetReadyStatus();
	}
	
	public string GetKey()
	{
		return key;
	}
	
	public void SetKey( string key )
	{
		this.key = key;
	}
	
	public string GetProduct()
	{
		return productID;
	}
	
	public bool SetProduct( string value )
	{
		return SetValue( ref productID, value, "Product ID", 3 );
	}
	
	public string GetExpiration()
	{
		return expiration;
	}
	
	public DateTime GetExpirationDate()
	{
		// The six characters are ddMMyy. Inserting "20" at position 4 makes ddMM20yy, so only
		// years 2000 to 2099 can be expressed, and digits that are not a valid date throw
		// FormatException.
		return DateTime.ParseExact( GetExpiration().Insert( 4, "20" ), "ddMMyyyy", DateTimeFormatInfo.InvariantInfo );
	}
	
	public bool SetExpiration( string value )
	{
		return SetValue( ref expiration, value, "Expiration date", 6 );
	}
	
	public string GetFlags()
	{
		// Packs the flags as bits, with flag i worth 2^i. For example, flags 0 and 2 set give 1 +
		// 4 = 5, returned as "05".
		int flagValue = 0;
		for ( int i = 0, iMax = flags.Length; i < iMax; i++ )
		{
			if ( flags[ i ] )
				flagValue += Mathf.RoundToInt( Mathf.Pow( 2, i ) );
		}
		return flagValue.ToString().PadLeft( 2, '0' );
	}
	
	public bool[] GetFlagsArray()
	{
		return flags;
	}
	
	public bool GetFlag( int index )
	{
		// The index is 1-based, matching SpecialFeatures. Out-of-range values are clamped, so 0
		// reads flag 1 and 9 reads flag 6.
		return flags[ Mathf.Clamp( index - 1, 0, flags.Length - 1 )];
	}
	
	public bool SetFlags( bool[] values )
	{
		bool successFlag = true;
		// The array is stored rather than copied, and GetFlagsArray hands out this same reference.
		if ( values.Length == flags.Length )
			flags = values;
		else
		{
			Debug.LogError( "Cannot set new flags value - the flag array must be of length " + flags.Length );
			successFlag = false;
		}
		return successFlag;
	}
	
	public bool SetFlags( string flagString )
	{
		bool successFlag = true;
		int intValue = int.Parse( flagString );
		// The flags are cleared before the range check, so a value of 64 or more leaves all six
		// false. A non-numeric string throws in int.Parse above and leaves them untouched.
		flags = new bool[6];
		if ( intValue < Mathf.Pow( 2, flags.Length ) )
		{
			for ( int i = 0, iMax = flags.Length; i < iMax; i++ )
			{
				int testValue = Mathf.RoundToInt( Mathf.Pow( 2, i ) );
				flags[ i ] = ( testValue & intValue ) == testValue;
			}
		}
		else
		{
			Debug.LogError( "Cannot set new flag value " + flagString + " - largest allowed flag value is 63" );
			successFlag = false;
		}
		return successFlag;
	}
	
	public string GetKeyNumber()
	{
		return keyNumber.ToString();
	}
	
	public int IncreaseKeyNumber()
	{
		return ++keyNumber;
	}
	
	private void SetKeyNumber( int value )
	{
		keyNumber = value;
	}
	
	/* Load license info from a settings file (to be compared with values from controller */
	public bool LoadFromFile( string product )
	{
		bool successFlag = false;
		try
		{
			string[] lines;
			// Splitting on both '=' and newline makes names and values alternate in one array.
			// Each matched name consumes the next element through ++i.
			using ( StreamReader sr = new StreamReader( GetSettingsFile( product ) )  )
				lines = sr.ReadToEnd().Split( '=', '\n' );
			
			for ( int i = 0, length = lines.Length; i < length; i++ )
			{
				switch ( lines[i].Trim() )
				{
				case "keyNumber":
					SetKeyNumber( int.Parse( lines[++i] ) );
					break;
				case "product":
					SetProduct( lines[++i] );
					break;
				case "expiration":
					SetExpiration( lines[++i] );
					break;
				case "flags":
					SetFlags( lines[++i] );
					break;
				}
			}		
			successFlag = true;
		}
		catch
		{
			Debug.LogWarning( "Unable to load settings from file: " + GetSettingsFile( product ) );
			// A missing file or a bad number resets only the key counter; fields already set keep
			// their values.
			SetKeyNumber( 0 );
		}
		// Runs on both paths and replaces any error status a setter recorded.
		SetReadyStatus();
		return successFlag;
	}
	
	public void SaveToFile()
	{
		try
		{
			using ( StreamWriter sw = new StreamWriter( GetSettingsFile( GetProduct() ) ) )
			{
				sw.Write( "keyNumber=" + GetKeyNumber() + "\n" );
		    	sw.Write( "product=" + GetProduct() + "\n" );
	    		sw.Write( "expiration=" + GetExpiration() + "\n" );
		    	sw.Write( "flags=" + GetFlags() );
		    }
		}
		catch
		{
			status.SetStatus( ProcessState.ERROR, "Unable write settings to file: " + GetSettingsFile( GetProduct() ) );
			Debug.LogError( status.description );
		}
	}
	
	/* Return last process status */
	public ProcessStatus GetStatus()
	{
		return status;
	}
	
	/* Set string value, verify */
	private bool SetValue( ref string variable, string value, string name, int length )
	{
		bool successFlag = false;
		// ensure string is of appropriate length
		if ( value.Length == length )
		{
			// try convert to int
			try
			{
				// This only checks that the text parses as an int. The padding below changes
				// nothing, since the length already matches.
				int.Parse( value );
				variable = value.PadLeft( length, '0' );
				SetReadyStatus();
				successFlag = true;
			}
			catch
			{
				status.SetStatus( ProcessState.ERROR, name + " must be an integer, \"" + value + "\" is not" );
			}
		}
		else
			status.SetStatus( ProcessState.ERROR, name + " must be exactly " + length + " digits long, yours is " + value.Length + " digits long" );
		
		return successFlag;
	}
	
	public void SetReadyStatus()
	{				
		// With keyNumber 0 this reports 9999999 - 0 + 1 = 10000000 keys.
		string statusText = "OK. " + ( KeyString.KeyNumberMax - keyNumber + 1 ) + " more keys can be generated with this product ID";
		if ( status == null )
			status = new ProcessStatus( ProcessState.IDLE, statusText );
		else
			status.SetStatus( ProcessState.IDLE, statusText );
	}
	
	private string GetSettingsFile( string product )
	{
		// Resolved against the current directory. For example, product "001" gives "Product ID
		// 001.cfg" there.
		return Path.GetFullPath( "Product ID " + product + ".cfg" );
	}
	#endregion

	#region IStorable implementation
	
	public string storageID { get { return GetType().ToString(); } }
	
	public Hashtable storageData {
        get {
            Hashtable data = new Hashtable();
            data[ "key" ] = key;
            return data;
        }
        set {
            // Restoring the key decodes it at once through the static instance.
            key = (string) value[ "key" ];
			KeyValidator.DecodeKey( instance );
        }
    }
	
	public Hashtable storageDataDefaults {
		get {
            Hashtable defaults = new Hashtable();
            defaults[ "key" ] = "";
            return defaults;
		}
	}
	
	#endregion
}

/* Storage class for this Monobehaviour Singleton */
public class LicenseInformation_Storage{}
