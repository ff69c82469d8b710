using UnityEngine;

public static class KeyString
{
	public const string AllowedChars = "ABCDEFGHJKLMNPQRSTUVXYZ3456789";
	public const int KeyNumberMax = 9999999;
	
	public static string IncreaseCharValue( string chars, int amount )
	{
		while ( amount < 0 ) // avoid negative modulo
			amount += AllowedChars.Length;
		
		string stringOldChars = "";
		foreach ( char c in chars )
			stringOldChars += AllowedChars[ ( AllowedChars.IndexOf( c ) + amount ) % AllowedChars.Length ];
		
		return stringOldChars;
	}
	
	public static int GetKeyNumberLength()
	{
		return Converter.Convert( NumberBases.Decimal, NumberingSchemes.ZeroToZ, AllowedChars.Length,
		                        		NumberingSchemes.ZeroToZ, KeyNumberMax.ToString() ).Length;
	}
	
	/* add hyphens to a key to make it easier to read */
	public static string Humanize( string key )
	{
		key = key.Insert( 5, "-" );
		key = key.Insert( 10, "-" );
		return key;
	}
	
	/* remove hyphens from a key */
	public static string Dehumanize( string key )
	{
		return key.Replace( "-", "" );
	}
}
